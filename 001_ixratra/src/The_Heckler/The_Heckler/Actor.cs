/*
 * Holds one actor's placement, face-part positions, timers and on/off flags as public fields that
 * other code reads and changes directly. The constructor sets the body position and separate
 * front-facing and side-facing positions for brows, eyes, pupils and mouth, with large negative Y
 * values. Each pupil also gets a target and an original copy.
 */
using Microsoft.Xna.Framework;

namespace The_Heckler
{
  class actor
  {
    public Vector2 Position, Position_Eyes_Front, Position_Mouth_Front, Pupil_Left, Pupil_Right,
       Position_Brows_Front, Target_Left, Target_Right, Original_Left, Original_Right, Position_Eyes_Side,
       Position_Brows_Side, Position_Mouth_Side, Pupil_Side, Target_Side, Original_Side;

    public float Mouth_Scale, Jacket_X, Tolerance, Tolerance_Max = 5f,
                 Tolerance_Target, Walk_Y;

    /// <summary>
    /// Blink_Timer and Turn_Wait are drawn from MyMath.GetRandomInteger when each instance is
    /// created, so separate actors start with different delays.
    /// </summary>
    public int Reaction, Speech_Position, Eye_Wait = 60, Play_Wait, Frame, Frame_Counter, Blink_Timer =
                         MyMath.GetRandomInteger(240, 300), Brow_Frame, Turn_Wait = MyMath.GetRandomInteger(300, 600);

    public bool Is_Blinking, Is_Facing_Side, Is_Facing_Right, Is_Responding, Is_Taking_Off_Jacket, Is_Naked,
                Show_Sad_Eyes, Is_Raising_Fist;

    public actor()
    {
      Position = new Vector2(640f, 720f);
      Position_Brows_Front = new Vector2(0f, -497f);
      Position_Eyes_Front = new Vector2(0f, -471f);
      Pupil_Left = new Vector2(-24f, -470f);
      Pupil_Right = new Vector2(24f, -470f);
      Position_Mouth_Front = new Vector2(0f, -426f);
      Position_Brows_Side = new Vector2(34f, -496f);
      Position_Eyes_Side = new Vector2(34f, -470f);
      Pupil_Side = new Vector2(34f, -470f);
      Position_Mouth_Side = new Vector2(27f, -424f);
      // Vector2 is a struct, so these assignments copy values: later moving a pupil leaves its
      // target and original unchanged.
      Target_Left = Pupil_Left;
      Target_Right = Pupil_Right;
      Original_Left = Pupil_Left;
      Original_Right = Pupil_Right;
      Target_Side = Pupil_Side;
      Original_Side = Pupil_Side;
    }
  }
}

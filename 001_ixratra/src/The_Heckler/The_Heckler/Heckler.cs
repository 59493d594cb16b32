/*
 * Public heckler fields: a frame number, a scale defaulting to 0.67, and a response flag.
 */
namespace The_Heckler
{
  class heckler
  {
    public int Frame;
    public float Scale = 0.67f;
    public bool Expect_Response;
  }
}

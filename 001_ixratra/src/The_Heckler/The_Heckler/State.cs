/*
 * Named game modes; Load has value zero, so default(state) is Load.
 */
namespace The_Heckler
{
  enum state
  {
    Load,
    Title,
    Play,
    SDG,
    Splash,
    Highscores,
    Awards
  }
}

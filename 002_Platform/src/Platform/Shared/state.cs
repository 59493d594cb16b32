/*
 * Enumerates the game's states, from loading and title through play to highscores.
 */
namespace TEMPLATE
{
    enum state
    {
        Load,
        Title,
        Play,
        MIROVIA,
        Splash,
        Highscores,
        Awards
    }
}

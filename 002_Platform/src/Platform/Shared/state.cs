namespace TEMPLATE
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

/*
 * Creates the game, runs it until it exits, then disposes it.
 */
namespace The_Heckler
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (Game1 app = new Game1())
            {
                app.Run();
            }
        }
    }
}

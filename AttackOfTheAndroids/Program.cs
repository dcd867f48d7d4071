/*
 * Entry point that creates the game, runs it, then disposes it.
 */
using GameApp;

namespace GameApp
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (GameApp game = new GameApp())

                game.Run();
        }
    }
}

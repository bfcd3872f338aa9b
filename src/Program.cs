using System;

namespace Tetramayhem
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Run blocks until the game exits, and the using block then disposes the game.
            using (Tetramayhem game = new Tetramayhem())
            {
                VirtualGamePads.Attach(game);
                game.Run();
            }
        }
    }
}

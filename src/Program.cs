using System;

namespace MMP1_Obnolia
{
    /// <summary>
    /// The main class.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The using declaration disposes the game once Run returns, after the game exits.
            using var game = new BrandedByDeath();
            game.Run();
        }
    }
}

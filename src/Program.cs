namespace Selvavan.Microbes
{
    /// <summary>
    /// The main class.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main()
        {
            // Disposing the game when Run returns frees its graphics and content resources.
            using (var game = new Microbes())
            {
                game.Run();
            }
        }
    }
}

namespace Selvavan.Microbes
{
    /// <summary>
    /// A service that can be started and stopped.
    /// </summary>
    public interface IStartableService
    {
        bool IsStarted { get; }

        /// <returns>True if starting, False otherwise.</returns>
        bool Start();

        /// <summary>
        /// Returns a success flag in the same way as Start.
        /// </summary>
        bool Stop();
    }
}

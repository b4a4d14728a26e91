/*
 * A game-wide clock read from a Stopwatch that starts when the class is first used; TimeNowMs and
 * TimeNow give the milliseconds and seconds elapsed since then.
 */
using System.Diagnostics;

namespace Selvavan.Microbes
{
    public class Time
    {
        static Time()
        {
            Stopwatch = new Stopwatch();
            Stopwatch.Start();
            StartTime = Stopwatch.ElapsedMilliseconds;
        }

        public static long StartTime { get; private set; }

        public static float TimeNow
        {
            get { return TimeNowMs/1000f; }
        }

        public static long TimeNowMs
        {
            get { return Stopwatch.ElapsedMilliseconds - StartTime; }
        }

        private static readonly Stopwatch Stopwatch;
    }
}

using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Selvavan.Microbes.Tests
{
    /// <summary>
    /// The one thread every test game is made and run on. MonoGame takes the first thread that
    /// touches it as its UI thread for the rest of the process, and a game's GL context stays
    /// on the thread that made it. Needs a display and a sound device: run under xvfb-run with
    /// SDL_VIDEO_X11_VISUALID and the sound stand-in set as README's commands do.
    /// </summary>
    internal static class GameThread
    {
        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();

        static GameThread()
        {
            var thread = new Thread(() =>
            {
                foreach (Action action in Work.GetConsumingEnumerable())
                {
                    action();
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Runs the action on the game thread, waits for it and rethrows what it throws.
        /// </summary>
        public static void Run(Action action)
        {
            ExceptionDispatchInfo failure = null;
            using (var done = new ManualResetEventSlim())
            {
                Work.Add(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        failure = ExceptionDispatchInfo.Capture(e);
                    }

                    done.Set();
                });
                done.Wait();
            }

            failure?.Throw();
        }
    }
}

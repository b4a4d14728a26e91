using System;
using Microsoft.Xna.Framework;
using Xunit;

namespace Selvavan.Microbes.Tests
{
    /// <summary>
    /// The game's ScheduledEventManager, which GameplayScreen updates each frame of play.
    /// </summary>
    public class ScheduledEventTests
    {
        /// <summary>
        /// A scheduled event fires once its time has passed, but not while the manager is stopped.
        /// </summary>
        [Fact]
        public void EventFiresWhenDueOnlyWhileTheManagerIsStarted()
        {
            var manager = new ScheduledEventManager();
            var second = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1));
            int fired = 0;
            manager.Start();
            manager.Schedule(500f, (sender, arguments) => fired++);
            manager.Schedule(500f, (sender, arguments) => fired++);

            manager.Update(second);
            Assert.Equal(2, fired);

            manager.Schedule(500f, (sender, arguments) => fired++);
            manager.Stop();
            manager.Update(second);
            Assert.Equal(2, fired);
        }
    }
}

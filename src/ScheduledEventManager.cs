/*
 * Wraps a scheduled event queue with a start and stop switch. Start creates the queue, Update
 * passes game time on to it only while the manager is started, and the Schedule calls hand work
 * straight to the queue.
 */
using Selvavan.Math;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
    public sealed class ScheduledEventManager
    {
        public IScheduledEventQueue ScheduledEventQueue { get; private set; }

        public bool IsStarted { get; private set; }

        public bool Start()
        {
            if (!IsStarted)
            {
                // A new queue is built on every start that follows a stop, so events scheduled
                // before the stop are dropped.
                ScheduledEventQueue = new ScheduledEventQueue();
                IsStarted = true;
            }

            // Returns true whether the manager was already running or has just been started.
            return IsStarted;
        }

        public bool Stop()
        {
            if (IsStarted)
            {
                // Stop keeps the queue, but Update no longer advances it.
                IsStarted = false;
            }

            // Returns true whether the manager was running or was already stopped.
            return !IsStarted;
        }

        public int Schedule(float deltaTime, ScheduledEventDelegate methodToCall, object dataToSend)
        {
            // Start must have run first; before that the queue is null.
            return ScheduledEventQueue.Schedule(deltaTime, methodToCall, dataToSend);
        }

        public int Schedule(float deltaTime, ScheduledEventDelegate methodToCall)
        {
            return ScheduledEventQueue.Schedule(deltaTime, methodToCall);
        }

        public void Update(GameTime gameTime)
        {
            if (IsStarted && ScheduledEventQueue != null) 
                ScheduledEventQueue.Update(gameTime);
        }
    }
}

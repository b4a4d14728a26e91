using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Event queue that sends scheduled events to objects when they come due.
    /// </summary>
    public interface IScheduledEventQueue
    {
        /// <summary>
        /// Removes a scheduled event with the passed in id form the queue
        /// </summary>
        /// <param name="eventId">Id of the event to remove. Id is returned when schedule
        /// is called.</param>
        /// <returns>True if any events were removed, false otherwise.</returns>
        bool Remove(int eventId);

        /// <summary>
        /// Removes the scheduled event that matches the delegate method from the queue.
        /// If no event is found, no action is performed.
        /// </summary>
        /// <param name="methodToCall">Method used to match an event.</param>
        /// <returns>True if any events were removed, false otherwise.</returns>
        bool Remove(float time, ScheduledEventDelegate methodToCall);

        /// <summary>
        /// Removes all scheduled events whose TargetObject is the passed in target.
        /// </summary>
        /// <param name="targetObj">Target object of events to remove.</param>
        /// <returns>True if any events were removed, false otherwise.</returns>
        bool Remove(object targetObj);

        /// <summary>
        /// Schedules the passed in method to be called in the future with the specified
        /// data.
        /// </summary>
        int Schedule(float deltaTime, ScheduledEventDelegate methodToCall, object dataToSend);

        /// <summary>
        /// Schedules the passed in method to be called in the future.
        /// </summary>
        int Schedule(float deltaTime, ScheduledEventDelegate methodToCall);
        
        /// <summary>
        /// Advances the queue and dispatches events that have come due.
        /// </summary>
        void Update(GameTime elapsedTime);
    }
}

/*
 * The method shape that scheduled events call with a sender and the event's arguments.
 */
namespace Selvavan.Microbes
{
    public delegate void ScheduledEventDelegate(object sender, ScheduledEvent.Arguments scheduledEventArguments);
}

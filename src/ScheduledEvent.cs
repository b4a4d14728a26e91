/*
 * Value type pairing a delegate with the data to pass to it, plus a mutable EventId that the
 * constructor sets to 0. The nested Arguments class carries data and a target time as event
 * arguments.
 */
using System;

namespace Selvavan.Microbes
{
    public struct ScheduledEvent
    {
        public sealed class Arguments : EventArgs
        {
            public object DataToSend { get; set; }
            public float TargetTime { get; set; }
        }

        public readonly object DataToSend;
        public readonly ScheduledEventDelegate MethodToCall;
        public int EventId;

        public ScheduledEvent(ScheduledEventDelegate methodToCall, object dataToSend)
        {
            MethodToCall = methodToCall;
            DataToSend = dataToSend;
            EventId = 0;
        }
    }
}

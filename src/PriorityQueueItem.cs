/*
 * Immutable pairing of a value with its priority: both are set only through the internal
 * constructor and then exposed read-only.
 */
using System.Runtime.InteropServices;

namespace Selvavan.Microbes
{
    [ComVisible(false)]
    public struct PriorityQueueItem<TValue, TPriority>
    {
        private readonly TPriority _priority;
        private readonly TValue _value;

        /// <summary>
        /// Internal, so only code in this assembly can create items.
        /// </summary>
        internal PriorityQueueItem(TValue val, TPriority pri)
        {
            _value = val;
            _priority = pri;
        }

        public TPriority Priority
        {
            get { return _priority; }
        }

        public TValue Value
        {
            get { return _value; }
        }
    }
}

// Part of the stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage (MonoGame lacks it): the result
// of a Begin call that finished at once, holding what the matching End call returns.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// An operation that completed synchronously.
    /// </summary>
    internal sealed class CompletedAsyncResult : IAsyncResult
    {
        private ManualResetEvent _waitHandle;

        /// <summary>
        /// Completes the operation: keeps its value and calls the callback, if any, with this result.
        /// </summary>
        public CompletedAsyncResult(object value, AsyncCallback callback, object state)
        {
            Value = value;
            AsyncState = state;
            if (callback != null)
            {
                callback(this);
            }
        }

        /// <summary>
        /// What the matching End call returns.
        /// </summary>
        public object Value { get; private set; }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return _waitHandle ?? (_waitHandle = new ManualResetEvent(true)); }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }
    }
}

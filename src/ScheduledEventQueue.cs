using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
    /// <summary>
    /// A ScheduledEventManager is the main entry point into the scheduling system.  
    /// Use it to schedule objects for future calls.
    /// </summary>
    public sealed class ScheduledEventQueue : IScheduledEventQueue
    {
        // Holds all the scheduled events.
        readonly List<KeyValuePair<float, ScheduledEvent>> _scheduledEventsQueue = new List<KeyValuePair<float, ScheduledEvent>>();

        // Holds the current time in milliseconds.
        float _currentTime;
        // Allows us to keep arguments when sending them so we don't throw a bunch 
        // away everytime they are sent.
        ScheduledEvent.Arguments _toSendArguments;

        /// <summary>
        /// Removes the event with the specified event ID from the queue so 
        /// that the target object will not get called.
        /// </summary>
        public bool Remove(int eventId)
        {
            // Linear search. Removing from the middle breaks the heap order, so the heap is
            // rebuilt before returning. Only the first match is removed.
            for (int i = 0; i < _scheduledEventsQueue.Count; i++)
            {
                if (_scheduledEventsQueue[i].Value.EventId == eventId)
                {
                    _scheduledEventsQueue.RemoveAt(i);
                    RebuildHeap();
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Removes the schedule with the specified criteria from the queue so 
        /// that the target object will not get called.
        /// </summary>
        public bool Remove(float time, ScheduledEventDelegate methodToCall)
        {
            for (int i = 0; i < _scheduledEventsQueue.Count; i++)
            {
                float localTime = _scheduledEventsQueue[i].Key;

                // Needs an exact float match on the absolute due time, not the delta that was
                // passed to Schedule.
                if (localTime < time)
                    continue; // Not this time.

                if (localTime > time)
                    continue; // Not this time.

                // Time is ==.  Check method.
                if (_scheduledEventsQueue[i].Value.MethodToCall == methodToCall)
                {
                    _scheduledEventsQueue.RemoveAt(i);
                    RebuildHeap();
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Removes all scheduled events with the specified object as a target.
        /// </summary>
        /// <returns>Whether any scheduled events were removed.</returns>
        public bool Remove(object targetObj)
        {
            bool removedAtLeastOne = false;

            for (int i = 0; i < _scheduledEventsQueue.Count; i++)
            {
                // Removes every event whose delegate targets targetObj. The heap is rebuilt once
                // at the end instead of after each removal.
                if (_scheduledEventsQueue[i].Value.MethodToCall.Target == targetObj)
                {
                    _scheduledEventsQueue.RemoveAt(i);
                    removedAtLeastOne = true;
                    i--; // Decrement so we don't skip the object now shifted into this space.
                }
            }

            if (removedAtLeastOne)
                RebuildHeap();

            return removedAtLeastOne;
        }


        // Ignore redundancy - I feel it adds clarity here.
        // ReSharper disable RedundantArgumentDefaultValue
        /// <summary>
        /// Schedules the specified vent and object to be called in the most optimal way.
        /// </summary>
        /// <returns>This event's ID if more fine-grained control is needed.</returns>
        public int Schedule(float deltaTime, ScheduledEventDelegate methodToCall, object dataToSend)
        {
            // Negative delays throw. Zero is allowed; such an event fires on the next Update.
            if (deltaTime < 0)
            {
                string methodToCallString = (methodToCall.Target == null ? methodToCall.Method.Name : (methodToCall.Target + "." + methodToCall.Method.Name));
                throw new Exception(string.Format("Attempted to schedule an event with negative time. deltaTime=[{0}], methodToCall=[{1}]", deltaTime, methodToCallString));
            }

            // The total time at which this event should be called.
            var totalTime = _currentTime + deltaTime;

            // Create a call for this event.
            var scheduledEvent = new ScheduledEvent(methodToCall, dataToSend) {EventId = ++_nextEventId};

            // Add it to the pending queue.
            Enqueue(new KeyValuePair<float, ScheduledEvent>(totalTime, scheduledEvent));

            // Ids are pre-incremented, so the first id issued is 1 and 0 never matches a scheduled
            // event.
            return scheduledEvent.EventId;
        }

        int _nextEventId;


        public int Schedule(float deltaTime, ScheduledEventDelegate methodToCall)
        {
            return Schedule(deltaTime, methodToCall, null);
        }
        // ReSharper restore RedundantArgumentDefaultValue

        /// <summary>
        /// Updates the scheduled events that need to be updated.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Time is kept in milliseconds, so deltaTime passed to Schedule is in milliseconds
            // too.
            _currentTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Drains every event that is due. Events that callbacks schedule with a due time
            // already reached also fire within this same call.
            while (_scheduledEventsQueue.Count > 0)
            {
                if (Peek().Key > _currentTime)
                    break; // Nothing to do.

                // We allow sending optional arguments because this class might be used with more than one object.
                KeyValuePair<float, ScheduledEvent> pair = Dequeue();
                var targetTime = pair.Key;
                ScheduledEvent evt = pair.Value;

                // One Arguments object is reused for every call. A callback must read it during
                // the call, because the next event overwrites its fields.
                if (_toSendArguments == null)
                    _toSendArguments = new ScheduledEvent.Arguments();
                _toSendArguments.DataToSend = evt.DataToSend;
                // TargetTime is the scheduled time, which can be earlier than _currentTime when a
                // frame overshoots.
                _toSendArguments.TargetTime = targetTime;

                // Call the delegate.
                evt.MethodToCall(this, _toSendArguments);
            }
        }

        #region Heap Implementation
        /// <summary>
        /// Index 0 of this min-heap, keyed by absolute time, is always the earliest event.
        /// </summary>
        private KeyValuePair<float, ScheduledEvent> Peek()
        {
            if (_scheduledEventsQueue.Count == 0)
                throw new Exception("Trying to peek at an empty queue.");

            return _scheduledEventsQueue[0];
        }


        private void Enqueue(KeyValuePair<float, ScheduledEvent> scheduledEventPair)
        {
            _scheduledEventsQueue.Add(scheduledEventPair);

            BubbleUp(_scheduledEventsQueue.Count - 1);
        }


        /// <summary>
        /// The last element moves to the root and sinks down, keeping removal at O(log n).
        /// </summary>
        private KeyValuePair<float, ScheduledEvent> Dequeue()
        {
            if (_scheduledEventsQueue.Count == 0)
                throw new Exception("Trying to dequeue from an empty queue.");

            // The item we're returning is the lowest one on top of queue.
            KeyValuePair<float, ScheduledEvent> eventToReturn = _scheduledEventsQueue[0];

            // If we have more than one element in the queue then 
            // move the last element to the root and bubble down.
            if (_scheduledEventsQueue.Count > 1)
            {
                KeyValuePair<float, ScheduledEvent> lastElement = _scheduledEventsQueue[_scheduledEventsQueue.Count - 1];
                _scheduledEventsQueue.RemoveAt(_scheduledEventsQueue.Count - 1);
                _scheduledEventsQueue[0] = lastElement;

                BubbleDown(0);
            }
            // Otherwise remove the only element in the root.
            else
            {
                _scheduledEventsQueue.RemoveAt(0);
            }

            return eventToReturn;
        }


        // Restores the heap order after elements were removed from the middle of the list.
        private void RebuildHeap()
        {
            // Heapify starts at the last parent, Count/2-1; with 7 items it sinks indices 2, 1,
            // then 0. Leaves need no work.
            for (int i = _scheduledEventsQueue.Count / 2 - 1; i >= 0; i--)
                BubbleDown(i);
        }


        // We bubble up starting at the given index.  
        // This will make the given element swap with its parent until it bubbles itself up into the proper spot.
        private void BubbleUp(int startIndex)
        {
            // The parent of index i is (i-1)/2. The loop stops at the root or once the parent is
            // not later.
            for (int childIndex = startIndex; IsParentBigger(childIndex); childIndex = (childIndex - 1) / 2)
            {
                // Swap the child and parent.
                KeyValuePair<float, ScheduledEvent> parent = _scheduledEventsQueue[(childIndex - 1) / 2];
                KeyValuePair<float, ScheduledEvent> child = _scheduledEventsQueue[childIndex];

                _scheduledEventsQueue[(childIndex - 1) / 2] = child;
                _scheduledEventsQueue[childIndex] = parent;
            }
        }


        // We bubble down starting at the given index. 
        // This will make the given element swap with its smaller child until 
        // it bubbles itself down into the proper spot to preserve the heap property.
        private void BubbleDown(int startIndex)
        {
            // Make sure we are within the bounds of the list.
            int parent;
            // Ends when neither child is earlier than the element. Each pass swaps with the
            // earlier child, so no branch leaves parent unchanged.
            for (parent = startIndex; IsLeftChildSmaller(parent) || IsRightChildSmaller(parent); )
            {
                // Now it's safe to check these.
                int childToCheck = CompareChild(parent);

                // If the left is smallest, swap.
                if (childToCheck == -1)
                {
                    // Swap the parent and child.
                    KeyValuePair<float, ScheduledEvent> parentEvent = _scheduledEventsQueue[parent];
                    KeyValuePair<float, ScheduledEvent> child = _scheduledEventsQueue[2 * parent + 1];
                    _scheduledEventsQueue[parent] = child;
                    _scheduledEventsQueue[2 * parent + 1] = parentEvent;

                    parent = 2 * parent + 1;
                }

                // Otherwise if the right is smallest, swap.
                else if (childToCheck == 1)
                {
                    // Swap the parent and child.
                    KeyValuePair<float, ScheduledEvent> parentEvent = _scheduledEventsQueue[parent];
                    KeyValuePair<float, ScheduledEvent> child = _scheduledEventsQueue[2 * parent + 2];
                    _scheduledEventsQueue[parent] = child;
                    _scheduledEventsQueue[2 * parent + 2] = parentEvent;

                    parent = 2 * parent + 2;
                }
            }
        }


        // Goes up the tree comparing parent's time to child IDs.
        bool IsParentBigger(int childIndex)
        {
            if (childIndex == 0)
                return false;

            KeyValuePair<float, ScheduledEvent> parent = _scheduledEventsQueue[(childIndex - 1) / 2];

            // Strictly greater, so equal times never swap and events with the same due time may
            // fire in any order.
            return parent.Key > _scheduledEventsQueue[childIndex].Key;
        }


        // Goes down the tree comparing the parent's time to the child's ID.
        bool IsLeftChildSmaller(int parentIndex)
        {
            if (2 * parentIndex + 1 >= _scheduledEventsQueue.Count) // Index out of bounds...no left child.
                return false;

            KeyValuePair<float, ScheduledEvent> leftchild = _scheduledEventsQueue[2 * parentIndex + 1];

            return leftchild.Key < _scheduledEventsQueue[parentIndex].Key;
        }


        // Goes down the tree comparing the parent tthe time to child's ID.
        bool IsRightChildSmaller(int parentIndex)
        {
            if (2 * parentIndex + 2 >= _scheduledEventsQueue.Count) // Index out of bounds...no right child.
                return false;

            KeyValuePair<float, ScheduledEvent> rightChild = _scheduledEventsQueue[2 * parentIndex + 2];

            return rightChild.Key < _scheduledEventsQueue[parentIndex].Key;
        }


        // Compares the child's time to the parent's, returning:
        // -1 if Left is Smaller
        //  0 if +Neither
        //  1 if Right is Smaller
        //
        // Ignore compiler's errors about redundant if statements - I think this is clearer.
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals")]
        int CompareChild(int parentIndex)
        {
            var isLeftSmaller = IsLeftChildSmaller(parentIndex);
            var isRightSmaller = IsRightChildSmaller(parentIndex);

            // Ignore compiler error about redundant branch condition - is easier to read this way.
            // ReSharper disable ConditionIsAlwaysTrueOrFalse
            if (isLeftSmaller || isRightSmaller)
            {
                // Ignore compiler error about redundant branch condition - is easier to read this way.
                // ReSharper disable PossibleNullReferenceException
                // ReSharper disable ConditionIsAlwaysTrueOrFalse
                if (isLeftSmaller)
                {
                    if (isRightSmaller)
                    {
                        int leftChildIndex = 2 * parentIndex + 1;
                        int rightChildIndex = 2 * parentIndex + 2;
                        KeyValuePair<float, ScheduledEvent> leftChild = _scheduledEventsQueue[leftChildIndex];
                        KeyValuePair<float, ScheduledEvent> rightChild = _scheduledEventsQueue[rightChildIndex];

                        // On a tie the left child is chosen.
                        return leftChild.Key <= rightChild.Key ? -1 : 1;
                        // ReSharper restore ConditionIsAlwaysTrueOrFalse
                        // ReSharper restore PossibleNullReferenceException
                    }
                }
                if (isLeftSmaller)
                    return -1;
                return 1;
            }
            return 0;
            // ReSharper restore ConditionIsAlwaysTrueOrFalse
        }
        #endregion
    }
}

using System.Collections.Generic;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Delivers telegrams between game objects, at once or after a delay in seconds of Time.TimeNow.
    /// </summary>
    public sealed class MessageDispatcher
    {
        #region Singleton

        private static MessageDispatcher _instance;

        private MessageDispatcher()
        {
        }

        public static MessageDispatcher Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new MessageDispatcher();
                return _instance;
            }
        }

        #endregion

        // Delayed telegrams, earliest delivery time first.
        private readonly PriorityQueue<Telegram, float> _delayedTelegrams = new PriorityQueue<Telegram, float>();

        /// <summary>
        /// Sends a message to the game object with the receiver id. A delay of zero or less
        /// delivers it now; a message for an id the ObjectManager doesn't know is dropped.
        /// </summary>
        public void DispatchMsg(float delay, uint sender, uint receiver, MessageTypes msg, object extraInfo)
        {
            Telegram telegram = new Telegram(receiver, msg, extraInfo);

            if (delay <= 0)
                Discharge(telegram);
            else
                _delayedTelegrams.Enqueue(telegram, Time.TimeNow + delay);
        }

        /// <summary>
        /// Delivers the delayed messages whose time has come. Called once a frame.
        /// </summary>
        public void DispatchDelayedMessages()
        {
            Telegram telegram;
            float dispatchTime;
            while (_delayedTelegrams.TryPeek(out telegram, out dispatchTime) && dispatchTime <= Time.TimeNow)
            {
                _delayedTelegrams.Dequeue();
                Discharge(telegram);
            }
        }

        private static void Discharge(Telegram telegram)
        {
            IGameObject receiver = Microbes.ObjectManager.FindObject(telegram.Receiver);
            if (receiver != null)
                receiver.HandleMessage(telegram);
        }
    }
}

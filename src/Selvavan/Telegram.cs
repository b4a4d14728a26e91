using Selvavan.Microbes;

namespace Selvavan
{
	/// <summary>
	/// A message from one game object to another, handed to the receiver's state machine by the
	/// MessageDispatcher.
	/// </summary>
	public class Telegram
	{
		public Telegram(uint receiver, MessageTypes messageType, object extraInfo)
		{
			Receiver = receiver;
			MessageType = messageType;
			ExtraInfo = extraInfo;
		}

		/// <summary>
		/// Id of the game object the message is for.
		/// </summary>
		public uint Receiver { get; private set; }

		public MessageTypes MessageType { get; private set; }

		/// <summary>
		/// Optional payload, e.g. the player's position as a Vector2 with PlayerSighted.
		/// </summary>
		public object ExtraInfo { get; private set; }
	}
}

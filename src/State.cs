using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Base class for all state types.  State objects for a particular game object type
    /// derive from this class.  The "On" functions can be used to trigger events for the
    /// state machine (Enter and Exit) and the latest AnimatedSprite update (i.e. Step()).  And
    /// the Message function allows communication with other state machines (i.e. other game objects).
    /// <see cref="http://www.gameprogrammingpatterns.com/state.html"/>
    /// </summary>
    public abstract class State<T>
    {
        /// <summary>
        /// Return the name of this state (useful for debugging).
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// This will execute when the state is entered.
        /// </summary>
        public abstract void Enter(T gameObject);

        /// <summary>
        /// This is the game object's state "think" function, which will be called 
        /// on each update cycle.
        /// </summary>
        public abstract void Execute(T gameObject);

        /// <summary>
        /// This will execute when the state is exited.
        /// </summary>
        public abstract void Exit(T gameObject);

        /// <summary>
        /// This executes if the state machine receives a message from another
        /// game object.
        /// </summary>
        public abstract bool OnMessage(T gameObject, Telegram msg);
    }
}

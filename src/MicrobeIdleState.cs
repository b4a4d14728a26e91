using System;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Microbe idle state.  Animation displaying a resting microbe.
    /// </summary>
    public class MicrobeIdleState : State<Gork>
    {
        private static MicrobeIdleState _instance;

        private MicrobeIdleState()
        {
            if (_instance != null)
            {
                // The private constructor refuses a second instance, so the Instance getter is the
                // only way to get this state.
                throw new Exception("Singleton already created.");
            }

            _instance = this;
        }

        /// <summary>
        /// Initializes the single instance of the class.
        /// </summary>
        public static MicrobeIdleState Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The constructor stores itself in _instance, so the result of new is not
                    // needed here.
                    new MicrobeIdleState();
                }

                return _instance;
            }
        }

        /// <summary>
        /// The name of the state.
        /// </summary>
        public override string Name
        {
            get { return "Gork Idle State"; }
        }

        /// <summary>
        /// Actions that will be run now and only now that this state has just been
        /// added as the state machine's current state.
        /// </summary>
        /// <param name="gork">The state machine's owner.</param>
        public override void Enter(Gork gork)
        {
            gork.SetAnimationTexture("Textures/Gork/GorkIdle1", 2, 28, 30, true, false, false);
            // Enter begins the cycle on the first idle texture and queues the second for when it
            // ends; SwitchIdleAnimation1 and 2 then hand off to each other.
            gork.AnimationEndedEvent += SwitchIdleAnimation2;
        }

        /// <summary>
        /// The state machine's current state (i.e. the GenericMicrobe class).
        /// </summary>
        /// <param name="gork">The state machine's owner.</param>
        public override void Execute(Gork gork)
        {
            if (gork.LinearVelocity.LengthSquared() > 0)
            {
                // Any nonzero velocity leaves idle; Exit removes whichever switch handler is
                // attached at that moment.
                gork.StateMachine.ChangeState(MicrobeMovingState.Instance);
            }
        }

        /// <summary>
        /// Actions that will be executed once when the state machine makes a change to a new state.
        /// </summary>
        /// <param name="gork">The state machine's owner.</param>
        public override void Exit(Gork gork)
        {
            // Both handlers are removed because either one may be attached, depending on which
            // idle texture was playing.
            gork.AnimationEndedEvent -= SwitchIdleAnimation1;
            gork.AnimationEndedEvent -= SwitchIdleAnimation2;
        }

        /// <summary>
        /// Whenever the state machine's owner receives a message, it can run this function.
        /// </summary>
        /// <param name="gork">The state machine's owner.</param>
        /// <param name="msg">The telegram containing message information.</param>
        /// <returns>True if the message was handled, false otherwise.</returns>
        public override bool OnMessage(Gork gork, Telegram msg)
        {
            return false;
        }

        /// <summary>
        /// Swtich to a the second idle animation.
        /// </summary>
        /// <param name="sender">The sender of the end animation event.</param>
        /// <param name="args">The arguments of the end animation event.</param>
        private void SwitchIdleAnimation1(object sender, EventArgs args)
        {
            // The sender is the sprite raising AnimationEndedEvent, which is the Gork this state
            // was entered with.
            Gork gork = (Gork)sender;
            gork.SetAnimationTexture("Textures/Gork/GorkIdle1", 2, 28, 30, true, false, false);
            // Each handler removes itself before adding the other, so only one is attached at a
            // time.
            gork.AnimationEndedEvent -= SwitchIdleAnimation1;
            gork.AnimationEndedEvent += SwitchIdleAnimation2;
        }

        /// <summary>
        /// Swtich to a the third idle animation.
        /// </summary>
        /// <param name="sender">The sender of the end animation event.</param>
        /// <param name="args">The arguments of the end animation event.</param>
        private void SwitchIdleAnimation2(object sender, EventArgs args)
        {
            Gork gork = (Gork)sender;
            // The flag passed for looping is false, so AnimationEndedEvent fires when this texture
            // finishes and drives the next switch.
            gork.SetAnimationTexture("Textures/Gork/GorkIdle2", 9, 20, 30, true, false, false);
            gork.AnimationEndedEvent -= SwitchIdleAnimation2;
            gork.AnimationEndedEvent += SwitchIdleAnimation1;
        }
    }
}

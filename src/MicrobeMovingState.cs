/*
 * Singleton state used while Gork moves: entering it sets the moving animation, and each Execute
 * hands Gork over to MicrobeIdleState once its linear velocity is exactly zero.
 */
namespace Selvavan.Microbes
{
using System;
using Microsoft.Xna.Framework;

    public class MicrobeMovingState : State<Gork>
    {
        private static MicrobeMovingState instance;

        /// <summary>
        /// The constructor stores itself in instance and throws on a second construction, so
        /// Instance is the only way to obtain the state.
        /// </summary>
        private MicrobeMovingState()
        {
            if (instance != null)
            {
                throw new Exception("Singleton already created.");
            }

            instance = this;
        }

        public static MicrobeMovingState Instance
        {
            get
            {
                if (instance == null)
                {
                    // The new object is discarded here because the constructor has already stored
                    // it in instance.
                    new MicrobeMovingState();
                }

                return instance;
            }
        }

        public override string Name
        {
            get { return "Gork Moving State"; }
        }

        public override void Enter(Gork gork)
        {
            gork.SetAnimationTexture("Textures/Gork/Gork", 2, 28, 30 , true);
        }

        public override void Execute(Gork gork)
        {
            if (gork.LinearVelocity.LengthSquared() == 0)
            {
                gork.StateMachine.ChangeState(MicrobeIdleState.Instance);
            }
        }

        public override void Exit(Gork gork)
        {
        }

        public override bool OnMessage(Gork gork, Telegram msg)
        {
            return false;
        }
    }
}

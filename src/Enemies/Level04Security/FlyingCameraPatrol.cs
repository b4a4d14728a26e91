/*
 * Idle state for the flying camera enemy, shared as a single instance. Entering sets the camera's
 * texture and clears its alert flag, and each tick only checks whether the player is in view,
 * handing over to the alerted state when so.
 */
using System;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level04Security
{
    public class FlyingCameraPatrol : State<Enemy>
    {
        private static FlyingCameraPatrol _instance;

        private FlyingCameraPatrol()
        {
            // A second construction throws, so Instance is the only way to obtain the object.
            if (_instance != null)
                throw new Exception("Singleton already created.");

            _instance = this;
        }

        public static FlyingCameraPatrol Instance
        {
            get
            {
                if (_instance == null)
                {
                    new FlyingCameraPatrol();
                }

                return _instance;
            }
        }

        public override string Name
        {
            get { return "FlyingCameraPatrol State"; }
        }

        public override void Enter(Enemy enemy)
        {
            enemy.SetAnimationTexture("Textures/Enemies/04-Security1/FlyingCamera", 1, 1,
                30, true, true, false);
            // Patrol always begins with the enemy marked as not alerted.
            enemy.IsAlerted = false;
        }

        public override void Execute(Enemy enemy)
        {
            // Nothing else happens per tick, so the camera stays in this state until GorkIsInView
            // becomes true.
            if (enemy.GorkIsInView)
            {
                enemy.StateMachine.ChangeState(FlyingCameraAlerted.Instance);
            }
        }

        public override void Exit(Enemy enemy)
        {
        }

        public override bool OnMessage(Enemy enemy, Telegram message)
        {
            return false;
        }
    }
}

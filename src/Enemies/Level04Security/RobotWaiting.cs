/*
 * Idle state for a security robot, kept as one shared instance. Entering plans a smoothed path
 * back to HomePosition. Each Execute watches for the player and, once the path is used up, turns
 * the robot toward HomeRotation. Seeing the player or receiving a SecurityAlert telegram moves it
 * to RobotAlerted; the telegram also sends it toward the player's position.
 */
using System;
using Microsoft.Xna.Framework;
using Selvavan.Math;
using Selvavan.Microbes.Enemies;

namespace Selvavan.Microbes.Enemies.Level04Security
{
    public class RobotWaiting : State<Enemy>
    {
        private static RobotWaiting _instance;

        private RobotWaiting()
        {
            if (_instance != null)
            {
                throw new Exception("Singleton already created.");
            }

            _instance = this;
        }

        public static RobotWaiting Instance
        {
            get
            {
                if (_instance == null)
                {
                    new RobotWaiting();
                }

                return _instance;
            }
        }

        public override string Name
        {
            get
            {
                return "Security Robot Waiting State";
            }
        }

        public override void Enter(Enemy enemy)
        {
            enemy.SetAnimationTexture(@"Textures/Enemies/04-Security1/Robot", 1, 1, 30, true);

            var path = PathManager.Path(enemy.Position, enemy.HomePosition, enemy.CollisionCircle.Radius, false);
            enemy.Path = PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);
        }


        public override void Execute(Enemy enemy)
        {
            if (enemy.GorkIsInView)
            {
                enemy.StateMachine.ChangeState(RobotAlerted.Instance);
                // Returning here skips the turn toward home on the tick the robot switches state.
                return;
            }

            if ((enemy.Path == null) || (enemy.Path.Count == 0))
            {
                // Each tick closes a tenth of the gap to HomeRotation, so an offset of 1.0 shrinks
                // to 0.9, then 0.81.
                enemy.Rotation += Selvavan.Math.Math.AngleBetweenVectors(Selvavan.Math.Math.VectorFromAngle(enemy.Rotation), Selvavan.Math.Math.VectorFromAngle(enemy.HomeRotation)) * 0.1f;
            }
        }


        public override void Exit(Enemy enemy)
        {
        }


        public override bool OnMessage(Enemy enemy, Telegram message)
        {
            if (message.MessageType == MessageTypes.SecurityAlert )
            {
                enemy.StateMachine.ChangeState(RobotAlerted.Instance);

                // The path is set after ChangeState, so it replaces whatever path the state change
                // left. Returning true marks the telegram handled.
                var path = PathManager.Path(enemy.Position, GameplayScreen.PlayerGork.Position, enemy.CollisionCircle.Radius, false);
                enemy.Path = PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);

                return true;
            }

            return false;
        }
    }
}

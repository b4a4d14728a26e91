/*
 * Drives a cockroach enemy's flee behaviour through one shared state object. Each Execute replaces
 * the enemy's path with a single point 100 units directly away from the player. Once the player
 * leaves vision range, it hands control back to CockRoachWander.
 */
using System;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level02LabTable
{
    public class CockRoachFlee : State<Enemy>
    {
        private static CockRoachFlee _instance;

        /// <summary>
        /// Registers itself as the single instance, and a second construction throws, so instances
        /// come only through Instance.
        /// </summary>
        private CockRoachFlee()
        {
            if (_instance != null)
            {
                throw new Exception("Singleton already created.");
            }

            _instance = this;
        }

        public static CockRoachFlee Instance
        {
            get
            {
                if (_instance == null)
                {
                    new CockRoachFlee();
                }

                return _instance;
            }
        }
        
        public override string Name
        {
            get
            {
                return "CockRoachFlee State";
            }
        }

        public override void Enter(Enemy enemy)
        {
            enemy.IsAlerted = false;
        }

        public override void Execute(Enemy enemy)
        {
            // The path is cleared every tick, so at most one flee target is queued and it follows
            // the player's latest position.
            enemy.Path.Clear();

            if (!enemy.GorkInVisionRadius)
            {
                enemy.StateMachine.ChangeState(CockRoachWander.Instance);
            }
            else
            {
                // Example: an enemy at (10, 0) and the player at (0, 0) give direction (1, 0)
                // after normalising, so the queued target is (110, 0).
                Vector2 directionFromGork = enemy.Position - GameplayScreen.PlayerGork.Position;
                directionFromGork.Normalize();
                enemy.Path.Enqueue(enemy.Position + 100f * directionFromGork);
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

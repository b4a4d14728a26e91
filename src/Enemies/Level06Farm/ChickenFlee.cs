/*
 * Flee behaviour for the chicken. While the player stays in vision, it replaces the path every
 * update with a single point 100 units directly away from the player. It returns to ChickenWander
 * once the player is out of sight. Entering the state clears the alerted flag.
 */
using System;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies.Level06Farm
{   
    public class ChickenFlee : State<Enemy>
    {
        #region Singleton Template
        private ChickenFlee()
        {
            if (_instance != null)
                throw new Exception("Singleton already created.");

            _instance = this;
        }

        static ChickenFlee _instance;
        public static ChickenFlee Instance
        {
            get
            {
                if (_instance == null)
                    new ChickenFlee();

                return _instance;
            }
        }
        #endregion

        public override string Name
        {
            get
            {
                return "ChickenFlee State";
            }
        }

        public override void Enter(Enemy entity)
        {
            entity.IsAlerted = false;
        }

        public override void Execute(Enemy enemy)
        {
            // Clearing first keeps at most the one flee point in the path. A chicken that loses
            // sight goes back to wandering with an empty path.
            enemy.Path.Clear();

            if (!enemy.GorkInVisionRadius)
            {
                enemy.StateMachine.ChangeState(ChickenWander.Instance);
                return;
            }

            Vector2 dir = enemy.Position - GameplayScreen.PlayerGork.Position;
            // dir becomes the unit vector from player to chicken. For example, a chicken at
            // (300,0) and a player at (0,0) give (1,0) and a target of (400,0).
            dir.Normalize();
            enemy.Path.Enqueue(enemy.Position + dir * 100f);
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

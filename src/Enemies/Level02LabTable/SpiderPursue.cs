using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies.Level02LabTable
{   
    /// <summary>
    /// Chases the player on a smoothed path rebuilt every update while the player is in sight. It
    /// attacks in range, and drops back to wandering (patrol, for a spider with a route) once the
    /// player is out of sight and the path has run out.
    /// </summary>
    public class SpiderPursue : State<Enemy>
    {
        #region Singleton Template
        private SpiderPursue()
        {
            if (_instance != null)
                throw new Exception("Singleton already created.");

            _instance = this;
        }

        static SpiderPursue _instance;
        public static SpiderPursue Instance
        {
            get
            {
                if (_instance == null)
                    new SpiderPursue();

                return _instance;
            }
        }
        #endregion

        public override string Name
        {
            get
            {
                return "SpiderPursue State";
            }
        }

        public override void Enter(Enemy enemy)
        {
            enemy.IsAlerted = true;
        }

        public override void Execute(Enemy enemy)
        {
            if (enemy.GorkInAttackRange())
            {
                // Stops moving in range; the attack still needs a pass on the AggressionFactor
                // roll, or the spider waits for this frame.
                enemy.Path.Clear();
                if (Microbes.Random.NextDouble() <= enemy.AggressionFactor)
                    enemy.StateMachine.ChangeState(SpiderAttack.Instance);
                return;
            }

            // Keeps following the last path to where the player was seen before giving up and
            // wandering.
            if (!enemy.GorkInVisionRadius && (enemy.Path == null || enemy.Path.Count == 0))
            {
                enemy.StateMachine.ChangeState(SpiderWander.Instance);
                return;
            }

            if (enemy.GorkInVisionRadius)
            {
                // Re-plans every frame while the player is visible, so the path tracks the
                // player's movement.
                enemy.Path.Clear();

                Queue<Vector2> rawPath = PathManager.Path(enemy.Position, GameplayScreen.PlayerGork.Position, enemy.CollisionCircle.Radius);
                // First create the path without worrying about colliding into the player
                enemy.Path = PathManager.SmoothPath(enemy.Position, rawPath, enemy.CollisionCircle.Radius);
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

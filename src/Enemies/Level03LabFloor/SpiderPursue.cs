/*
 * Chase behaviour for the spider. While the player is in sight, it rebuilds a smoothed path to the
 * player on every update. Inside attack range it stops moving and may switch to SpiderAttack. Once
 * the player is out of sight and the remaining path is walked, it returns to SpiderWander.
 * Entering the state marks the enemy alerted.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies.Level03LabFloor
{   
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

        public override void Enter(Enemy entity)
        {
            entity.IsAlerted = true;
        }

        public override void Execute(Enemy enemy)
        {
            // Attack range is checked first, so a player in range never gets a fresh path. The
            // path is cleared on every in-range update. The switch to attack happens with
            // probability AggressionFactor per update: 0.25 gives one chance in four, and
            // otherwise the spider waits and rolls again next update.
            if (enemy.GorkInAttackRange())
            {
                enemy.Path.Clear();
                if (Microbes.Random.NextDouble() <= enemy.AggressionFactor)
                    enemy.StateMachine.ChangeState(SpiderAttack.Instance);
                return;
            }

            // Losing sight does not end the chase at once: the spider finishes the last path
            // planned toward where the player was, and only then wanders.
            if (!enemy.GorkInVisionRadius && (enemy.Path == null || enemy.Path.Count == 0))
            {
                enemy.StateMachine.ChangeState(SpiderWander.Instance);
                return;
            }

            if (enemy.GorkInVisionRadius)
            {
                enemy.Path.Clear();

                // The raw path goes to SmoothPath starting from the spider's current position.
                // Both calls take the spider's collision radius.
                Queue<Vector2> rawPath = PathManager.Path(enemy.Position, GameplayScreen.PlayerGork.Position, enemy.CollisionCircle.Radius);
                // First create the path without worrying about colliding into the player
                enemy.Path = PathManager.SmoothPath(enemy.Position, rawPath, enemy.CollisionCircle.Radius);
            }
        }

        public override void Exit(Enemy entity)
        {
          
        }

        public override bool OnMessage(Enemy entity, Telegram msg)
        {
            return false;
        }
    }
}

/*
 * A singleton chase state for Enemy: each Execute re-plans a smoothed path from the enemy to the
 * player. It marks the enemy alerted unless its VisionRadius is 0, which Enemy returns while the
 * player's full-stealth power-up is active.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level01Petri
{
    public class Sheer : State<Enemy>
    {
        private static Sheer _instance;
        /// <summary>
        /// The private constructor registers itself as the only instance, and a second construction
        /// throws. The Instance getter creates it lazily on first use.
        /// </summary>
        private Sheer()
        {
            if (_instance != null)
            {
                throw new Exception("Singleton already created.");
            }

            _instance = this;
        }
        public static Sheer Instance
        {
            get
            {
                if (_instance == null)
                {
                    new Sheer();
                }
                return _instance;
            }
        }

        public override string Name
        {
            get { return "Sheer State"; }
        }
        public override void Enter(Enemy entity)
        {
            entity.IsAlerted = true;
        }

        public override void Execute(Enemy enemy)
        {
            if (enemy.VisionRadius == 0)
                enemy.IsAlerted = false;
            else
                enemy.IsAlerted = true;
            // The whole path is replaced on every Execute. Enemy.Update then steers toward its
            // front and dequeues waypoints as they are reached.
            Queue<Vector2> path = PathManager.Path(enemy.Position, GameplayScreen.PlayerGork.Position, enemy.CollisionCircle.Radius, false);
            enemy.Path = PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);
        }
        public override void Exit(Enemy entity)
        {
            entity.IsAlerted = false;
        }
        public override bool OnMessage(Enemy entity, Telegram msg)
        {
            return false;
        }
    }
}

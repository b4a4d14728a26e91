/*
 * Pursuit state for the cockroach enemy, with one instance shared by every enemy that uses it.
 * Each Execute clears the enemy's path and then picks one of three cases. If the player is in
 * attack range, it rolls against AggressionFactor to switch to attacking. If the player is only
 * within vision radius, it plans a fresh smoothed path toward the player. Otherwise it falls back
 * to wandering.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level02LabTable
{
    public class CockRoachPursue : State<Enemy>
    {
        private static CockRoachPursue _instance;

        private CockRoachPursue()
        {
            // Only the Instance getter can call this private constructor, and a second
            // construction throws, so all enemies share one object that keeps no per-enemy data.
            if (_instance != null)
                throw new Exception("Singleton already created.");

            _instance = this;
        }

        public static CockRoachPursue Instance
        {
            get
            {
                if (_instance == null)
                {
                    new CockRoachPursue();
                }

                return _instance;
            }
        }

        public override string Name
        {
            get { return "CockRoachPursue State"; }
        }

        public override void Enter(Enemy enemy)
        {
            enemy.IsAlerted = true;
        }

        public override void Execute(Enemy enemy)
        {
            // The path is dropped on every tick, so in attack range, or after a failed roll, the
            // enemy has no path until a later tick assigns one.
            enemy.Path.Clear();

            if (enemy.GorkInAttackRange())
            {
                // NextDouble is in [0, 1), so with AggressionFactor 0.3 about three in-range ticks
                // in ten switch to attack; on the others the roach stays here and rolls again on
                // the next tick.
                if (Microbes.Random.NextDouble() <= enemy.AggressionFactor)
                {
                    enemy.StateMachine.ChangeState(CockRoachAttack.Instance);
                }
            }
            else if (enemy.GorkInVisionRadius)
            {
                // The path is recomputed from the current positions on every tick while the player
                // stays in vision, then smoothed with the same radius before it replaces the
                // enemy's path.
                Queue<Vector2> path = PathManager.Path(enemy.Position, GameplayScreen.PlayerGork.Position,
                                                       enemy.CollisionCircle.Radius);
                enemy.Path = PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);
            }
            else
            {
                enemy.StateMachine.ChangeState(CockRoachWander.Instance);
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

/*
 * Pursuit state for a goat. Every Execute throws away the path, then either rolls for an attack
 * when the player is in attack range, drops back to wandering once the player is outside the
 * vision radius, or routes again to the player's current position. Because of this the chase
 * follows the player anew each frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level06Farm
{
    public class GoatPursue : State<Enemy>
    {
        private GoatPursue()
        {
            if (_instance != null)
            {
                throw new Exception("Singleton already created.");
            }
            _instance = this;
        }

        private static GoatPursue _instance;
        public static GoatPursue Instance
        {
            get
            {
                if (_instance == null)
                {
                    // This constructor will set _instance, so its ignored.
                    new GoatPursue();
                }
                return _instance;
            }
        }

        public override string Name
        {
            get { return "GoatPursue State"; }
        }

        public override void Enter(Enemy enemy)
        {
            enemy.IsAlerted = true;
        }

        public override void Execute(Enemy enemy)
        {
            // Cleared each frame, so a goat in range that fails its roll has no path and stays put
            // for this frame.
            enemy.Path.Clear();

            if (enemy.GorkInAttackRange(-1))
            {
                // NextDouble gives a value in [0, 1), so an aggression factor of 0.3 gives about a
                // 30% chance of attacking in each frame the player is in range.
                if (Microbes.Random.NextDouble() <= enemy.AggressionFactor)
                {
                    enemy.StateMachine.ChangeState(GoatAttack.Instance);
                }
            }
            else
            {
                if (!enemy.GorkInVisionRadius)
                {
                    enemy.StateMachine.ChangeState(GoatWander.Instance);
                }
                else
                {
                    // The route goes to the player's current position and is smoothed before it is
                    // handed to the goat.
                    Queue<Vector2> path = PathManager.Path(enemy.Position, GameplayScreen.PlayerGork.Position, enemy.CollisionCircle.Radius);
                    enemy.Path = PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);
                    enemy.ArrivalSatisfactionMultiplier = 1;
                }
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

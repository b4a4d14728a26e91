/*
 * Pursuit behaviour for an enemy: each frame it either rolls to attack, gives up and wanders, or
 * plans a new smoothed path toward the player. The state is a lazily created singleton shared by
 * every enemy in it, so it keeps no per-enemy data and works only through the Enemy passed in.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace Selvavan.Microbes.Enemies.Level06Farm
{
    public class ChickenPursue : State<Enemy>
    {
        private static ChickenPursue _instance;

        private ChickenPursue()
        {
            // Guards the singleton: a second construction throws, and Instance only calls the
            // constructor while the field is still null.
            if (_instance != null)
                throw (new System.Exception("Singleton already created."));

            _instance = this;
        }


        public static ChickenPursue Instance
        {
            get
            {
                if (_instance == null)
                    new ChickenPursue();

                return _instance;
            }
        }


        public override string Name
        {
            get { return "ChickenPursue State"; }
        }

        /// <summary>
        /// Called when a microbe first enters the ChickenPursue state
        /// </summary>
        public override void Enter(Enemy enemy)
        {
            enemy.IsAlerted = true;
        }

        /// <summary>
        /// Called every frame
        /// </summary>
        public override void Execute(Enemy enemy)
        {
            // The path is dropped every frame. In attack range with a failed roll, the enemy is
            // left with no path until a later frame.
            enemy.Path.Clear();
            if (enemy.GorkInAttackRange())
            {
                // Rolls once per frame against AggressionFactor, so a factor of 0.25 switches to
                // attack in about one frame in four.
                if (Microbes.Random.NextDouble() <= enemy.AggressionFactor)
                    enemy.StateMachine.ChangeState(ChickenAttack.Instance);
            }
            else if (!enemy.GorkInVisionRadius)
            {
                enemy.StateMachine.ChangeState(ChickenWander.Instance);
            }
            else
            {
                enemy.ArrivalSatisfactionMultiplier = 1f;
                Queue<Vector2> path = PathManager.Path(enemy.Position, GameplayScreen.PlayerGork.Position, enemy.CollisionCircle.Radius, false);
                enemy.Path = PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);
            }
        }

        /// <summary>
        /// Called when a microbe first exits the ChickenPursue state
        /// </summary>
        public override void Exit(Enemy enemy)
        {

        }

        /// <summary>
        /// Called when the microbe receives a message
        /// </summary>
        public override bool OnMessage(Enemy enemy, Telegram message)
        {
            return false;
        }
    }
}

/*
 * Wander behaviour for a cockroach enemy, kept as one shared instance that every cockroach's state
 * machine uses. Each Execute switches state once the player is in vision. Otherwise, when the
 * enemy's path is used up, it plans a smoothed path to a random point.
 */
using Microsoft.Xna.Framework;
using System;

namespace Selvavan.Microbes.Enemies.Level02LabTable
{
    public class CockRoachWander : State<Enemy>
    {
        private static CockRoachWander _instance;


        /// <summary>
        /// A second construction throws. The constructor stores the instance itself, which is how
        /// the bare new in Instance fills _instance.
        /// </summary>
        private CockRoachWander()
        {
            if (_instance != null)
            {
                throw new System.Exception("Singleton already created.");
            }

            _instance = this;
        }


        public static CockRoachWander Instance
        {
            get
            {
                if (_instance == null)
                {
                    // This uses lazy evaluation, creating the instance
                    // only when needed.
                    new CockRoachWander();
                }

                return _instance;
            }
        }


        public override string Name
        {
            get
            {
                return "CockRoachWander State";
            }
        }


        public override void Enter(Enemy enemy)
        {
            enemy.IsAlerted = false;
        }

       
        public override void Execute(Enemy enemy)
        {
            if (enemy.GorkInVisionRadius)
            {
                // Ties go to pursuit: a cockroach flees only when it is strictly smaller than the
                // player.
                if (enemy.EffectiveSize < GameplayScreen.PlayerGork.EffectiveSize)
                {
                    enemy.StateMachine.ChangeState(CockRoachFlee.Instance);
                }
                else
                {
                    enemy.StateMachine.ChangeState(CockRoachPursue.Instance);
                }
            }
            else if ((enemy.Path != null) && (enemy.Path.Count == 0))
            {
                // A null path never gets a new one; only an empty one does. The target lies in the
                // middle band of the level: with extents 1600 wide, x is drawn from 200 to 1399,
                // since Next excludes its upper bound.
                int randomX = Microbes.Random.Next((int)GameplayScreen.LevelExtents.X / 8, (int)GameplayScreen.LevelExtents.X / 8 * 7);
                int randomY = Microbes.Random.Next((int)GameplayScreen.LevelExtents.Y / 8, (int)GameplayScreen.LevelExtents.Y / 8 * 7);

                var point = new Vector2(randomX, randomY);
                var path = PathManager.Path(enemy.Position, point, enemy.CollisionCircle.Radius, false);
                enemy.Path = PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);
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

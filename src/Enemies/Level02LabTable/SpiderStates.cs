/*
 * Two spider states for the lab table level, each kept as one shared instance. SpiderWander moves
 * a spider into SpiderPursue when the player is seen and into SpiderPatrol when it has a route;
 * otherwise it may plan a random walk. SpiderAttack keeps the attack animation while the player is
 * in range and turns the spider gradually toward the player. Once the player leaves range, it
 * returns to SpiderPursue with the normal animation.
 */
using Microsoft.Xna.Framework;
using System;

namespace Selvavan.Microbes.Enemies.Level02LabTable
{
    public class SpiderWander : State<Enemy>
    {
        private static SpiderWander _instance;


        /// <summary>
        /// A second construction throws. The constructor stores itself, which is how the bare new
        /// in Instance fills _instance.
        /// </summary>
        private SpiderWander()
        {
            if (_instance != null)
            {
                throw new System.Exception("Singleton already created.");
            }

            _instance = this;
        }


        public static SpiderWander Instance
        {
            get
            {
                if (_instance == null)
                {
                    // This uses lazy evaluation, creating the instance
                    // only when needed.
                    new SpiderWander();
                }

                return _instance;
            }
        }


        public override string Name
        {
            get
            {
                return "SpiderWander State";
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
                enemy.StateMachine.ChangeState(SpiderPursue.Instance);
            }
            else if ((enemy.Route != null) && (enemy.Route.Count > 0))
            {
                enemy.StateMachine.ChangeState(SpiderPatrol.Instance);
            }
            else if ((enemy.Path != null) && (enemy.Path.Count == 0) && enemy.EffectiveSize < GameplayScreen.PlayerGork.EffectiveSize)
            {
                // Only spiders smaller than the player walk to random points; larger ones with an
                // empty path and no route stay where they are. The target is drawn from the middle
                // band of the level, one eighth in from each edge.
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


    public class SpiderAttack : State<Enemy>
    {
        private static SpiderAttack _instance;

        private SpiderAttack()
        {
            if (_instance != null)
            {
                throw new System.Exception("Singleton already created.");
            }

            _instance = this;
        }


        public static SpiderAttack Instance
        {
            get
            {
                if (_instance == null)
                {
                    // This uses lazy evaluation, creating the instance
                    // only when needed.
                    new SpiderAttack();
                }

                return _instance;
            }
        }


        public override string Name
        {
            get
            {
                return "SpiderAttack State";
            }
        }


        public override void Enter(Enemy enemy)
        {
            enemy.IsAlerted = true;
            enemy.SetAnimationTexture(@"Textures/Enemies/02-LabTable/SpiderAttack", 5, 6, 30, true);
            // Emptying the path keeps the spider from walking on while it attacks.
            enemy.Path.Clear();
        }


        public override void Execute(Enemy enemy)
        {
            // The state changes on leaving range, yet the turn below still runs for this tick.
            if (!enemy.GorkInAttackRange(0f))
            {
                enemy.StateMachine.ChangeState(SpiderPursue.Instance);
                enemy.SetAnimationTexture(@"Textures/Enemies/02-LabTable/Spider", 5, 6, 30, true);
            }

            var delta = GameplayScreen.PlayerGork.Position - enemy.Position;
            // Adds a tenth of the angle between the current facing and the direction to the
            // player, so the spider eases round: an offset of 1.0 becomes 0.9 after one tick if
            // the player holds still.
            enemy.Rotation += 0.1f * Selvavan.Math.Math.AngleBetweenVectors(Selvavan.Math.Math.VectorFromAngle(enemy.Rotation), delta);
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

/*
 * Wander state for the lab floor spider, kept as one shared instance. Execute moves to
 * SpiderPursue as soon as the player is in vision. Otherwise, when the path is used up and the
 * spider is smaller than the player, it plans a smoothed path to a random point in the level's
 * middle band.
 */
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level03LabFloor
{
    public class SpiderWander : State<Enemy>
    {
        private static SpiderWander _instance;


        /// <summary>
        /// A second construction throws. Storing this in the constructor is what makes the bare new
        /// in Instance fill _instance.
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


        public override void Enter(Enemy entity)
        {
            entity.IsAlerted = false;
        }


        public override void Execute(Enemy enemy)
        {
            if (enemy.GorkInVisionRadius)
            {
                enemy.StateMachine.ChangeState(SpiderPursue.Instance);
            }
            else if ((enemy.Path != null) && (enemy.Path.Count == 0) && enemy.EffectiveSize < GameplayScreen.PlayerGork.EffectiveSize)
            {
                // Example: extents of 800 by 640 give x in [100, 700) and y in [80, 560). A spider
                // at least as large as the player, or one with a null path, gets no new target.
                int randomX = Microbes.Random.Next((int)GameplayScreen.LevelExtents.X / 8, (int)GameplayScreen.LevelExtents.X / 8 * 7);
                int randomY = Microbes.Random.Next((int)GameplayScreen.LevelExtents.Y / 8, (int)GameplayScreen.LevelExtents.Y / 8 * 7);

                var point = new Vector2(randomX, randomY);
                var path = PathManager.Path(enemy.Position, point, enemy.CollisionCircle.Radius, false);
                enemy.Path = PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);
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

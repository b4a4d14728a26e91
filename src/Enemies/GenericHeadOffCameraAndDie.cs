/*
 * Enemy state that sends an enemy away from the player until it leaves the screen, then marks it
 * for death. One shared instance serves every enemy in this state, so all per-enemy data lives on
 * the enemy itself. Enter empties the path, which makes the first Execute plan an escape at once.
 * Each later Execute first checks whether the enemy is off camera, and otherwise plans a new
 * escape only when the current path has run out.
 */
using System;
using Microsoft.Xna.Framework;

using Selvavan.Math;

namespace Selvavan.Microbes.Enemies
{
    public class GenericHeadOffCameraAndDie : State<Enemy>
    {
        /// <summary>
        /// Private so that only Instance can create the object; a second construction throws.
        /// </summary>
        private GenericHeadOffCameraAndDie()
        {
            if (_instance != null)
            {
                throw new Exception("Singleton already created.");
            }
            _instance = this;
        }

        private static GenericHeadOffCameraAndDie _instance = null;
        /// <summary>
        /// The first read builds the single instance, which the constructor stores in _instance.
        /// </summary>
        public static GenericHeadOffCameraAndDie Instance
        {
            get
            {
                if (_instance == null)
                {
                    // This constructor will set _instance, so its ignored.
                    new GenericHeadOffCameraAndDie();
                }
                return _instance;
            }
        }

        public override string Name
        {
            get { return "GenericHeadOffCameraAndDie State"; }
        }

        public override void Enter(Enemy entity)
        {
            entity.Path.Clear();

            entity.IsAlerted = false;
        }

        public override void Execute(Enemy enemy)
        {
            if (OffCamera(enemy.CollisionCircle))
            {
                enemy.MarkedForDeath = true;
            }
            else
            {
                // A new route is planned only after the old one is used up, so the enemy is not
                // re-routed every frame.
                if (enemy.Path.Count == 0)
                {
                    Vector2 direction = enemy.Position - GameplayScreen.PlayerGork.Position;
                    // An enemy exactly on the player has no direction away yet; it waits a frame.
                    if (direction != Vector2.Zero)
                        direction.Normalize();
                    // The destination lies one level-extents length away along the escape
                    // direction: with extents of (4000, 3000) it is 5000 units from the enemy.
                    Vector2 destination = enemy.Position + (direction * GameplayScreen.LevelExtents.Length());

                    if (enemy.Flies)
                    {
                        enemy.Path.Clear();
                        // Flying enemies head straight away, over any walls.
                        enemy.Path.Enqueue(destination);
                    }
                    else
                    {
                        // Ground enemies get a route from PathManager that takes their collision
                        // radius into account.
                        enemy.Path = PathManager.Path(enemy.Position, destination, enemy.CollisionCircle.Radius);
                    }
                }
            }
        }

        public override void Exit(Enemy entity)
        {
        }

        public override bool OnMessage(Enemy entity, Telegram msg)
        {
            return false;
        }

        private bool OffCamera(Circle circle)
        {
            return (!GameplayScreen.ObjectOnScreen(circle.Position, circle.Radius));
        }
    }
}

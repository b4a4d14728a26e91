/*
 * Idle state for a sheep. It walks between random points in the middle of the level. It switches
 * to fleeing as soon as the player comes within its vision radius, and that check runs before any
 * wandering. A new destination is chosen only when the current path has been used up.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level06Farm
{
    public class SheepWander : State<Enemy>
    {
        private SheepWander()
        {
            if (_instance != null)
            {
                throw new Exception("Singleton already created.");
            }
            _instance = this;
        }

        private static SheepWander _instance;
        public static SheepWander Instance
        {
            get
            {
                if (_instance == null)
                {
                    // This constructor will set _instance, so its ignored.
                    new SheepWander();
                }
                return _instance;
            }
        }

        public override string Name
        {
            get { return "SheepWander State"; }
        }

        public override void Enter(Enemy enemy)
        {
            enemy.IsAlerted = false;
        }

        public override void Execute(Enemy enemy)
        {
            if (enemy.GorkInVisionRadius == true)
            {
                // Returning here keeps the new state from being overwritten by a wander path in
                // the same call.
                enemy.StateMachine.ChangeState(SheepFlee.Instance);
                return;
            }

            // A sheep with a null path never gets a new destination here.
            if (enemy.Path != null)
            {
                if (enemy.Path.Count == 0)
                {
                    //let's go somewhere else, prefferably toward the center
                    int xPos = Microbes.Random.Next((int)GameplayScreen.LevelExtents.X / 8, (int)GameplayScreen.LevelExtents.X / 8 * 7);
                    // Both coordinates fall in the inner three quarters of the level: with an X
                    // extent of 800 this is Next(100, 700), so 100 to 699, since the upper bound
                    // is excluded.
                    int yPos = Microbes.Random.Next((int)GameplayScreen.LevelExtents.Y / 8, (int)GameplayScreen.LevelExtents.Y / 8 * 7);

                    Vector2 destination = new Vector2(xPos, yPos);
                    Queue<Vector2> path = PathManager.Path(enemy.Position, destination, enemy.CollisionCircle.Radius);
                    // The straight route is smoothed before the sheep uses it.
                    enemy.Path = PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);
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

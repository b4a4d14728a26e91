using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level06Farm
{
    public class GoatWander : State<Enemy>
    {
        #region Singleton Implementation
        static GoatWander _instance;

        /// <summary>
        /// GoatWander constructor.
        /// </summary>
        GoatWander() { if (_instance != null) throw new Exception("Singleton already created."); _instance = this; }

        /// <summary>
        /// Gets the GoatWander State singleton instance.
        /// </summary>
        public static GoatWander Instance { get { if (_instance == null) new GoatWander(); return _instance; } }
        #endregion

        /// <summary>
        /// The name of the state.
        /// </summary>
        public override string Name { get { return "GoatWander State"; } }

        /// <summary>
        /// Performs any logic necessary upon entering a state.
        /// </summary>
        /// <param name="enemy">The enemy that the state is assigned to.</param>
        public override void Enter(Enemy enemy)
        {
            // Wandering is the unalerted state. GoatAttack sets the flag back to true.
            enemy.IsAlerted = false;
        }

        /// <summary>
        /// Performs logic for the Execute state.
        /// </summary>
        /// <param name="enemy">The enemy that the state is assigned to.</param>
        public override void Execute(Enemy enemy)
        {
            // Pursuit takes priority, so this check runs before any new wander goal is picked.
            if (enemy.GorkInVisionRadius)
            {
                enemy.StateMachine.ChangeState(GoatPursue.Instance);
                return;
            }

            // A new goal is chosen only once the current path is used up. A null path is left
            // alone.
            if (enemy.Path != null && enemy.Path.Count == 0)
            {
                // Goals stay in the middle six-eighths of the level. With a width of 800, x falls
                // in [100, 700) because the upper bound of Random.Next is exclusive.
                int xGoal = Microbes.Random.Next((int)GameplayScreen.LevelExtents.X / 8, (int)GameplayScreen.LevelExtents.X / 8 * 7);
                int yGoal = Microbes.Random.Next((int)GameplayScreen.LevelExtents.Y / 8, (int)GameplayScreen.LevelExtents.Y / 8 * 7);

                Vector2 goal = new Vector2(xGoal, yGoal);

                // The route is planned for the goat's collision radius and then smoothed from its
                // current position.
                Queue<Vector2> path = PathManager.Path(enemy.Position, goal, enemy.CollisionCircle.Radius, false);
                enemy.Path = PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);
            }
        }

        /// <summary>
        /// Performs any final actions before exiting a state.
        /// </summary>
        /// <param name="enemy">The enemy that the state is assigned to.</param>
        public override void Exit(Enemy enemy)
        {
        }

        /// <summary>
        /// Handles recieving of a telegram.
        /// </summary>
        /// <param name="enemy">The enemy that the state is assigned to.</param>
        /// <param name="messsage">The telegram itself.</param>
        /// <returns>True if the telegram has been handled.</returns>
        public override bool OnMessage(Enemy enemy, Telegram messsage)
        {
            return false;
        }
    }
}

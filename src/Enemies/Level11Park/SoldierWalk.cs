using System;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level11Park
{
    /// <summary>
    /// A state causing an enemy to patrol the level.
    /// </summary>
    public class SoldierWalk : State<Enemy>
    {
        private static SoldierWalk _instance;

        private SoldierWalk()
        {
            if (_instance != null)
            {
                throw new Exception("Singleton already created.");
            }

            _instance = this;
        }

        /// <summary>
        /// Initializes the single instance of the class.
        /// </summary>
        public static SoldierWalk Instance
        {
            get
            {
                if (_instance == null)
                {
                    new SoldierWalk();
                }

                return _instance;
            }
        }

        /// <summary>
        /// The name of the state.
        /// </summary>
        public override string Name
        {
            get { return "SoldierWalk State"; }
        }

        /// <summary>
        /// Actions that will be run now and only now that this state has just been
        /// added as the state machine's current state.
        /// </summary>
        /// <param name="enemy">The state machine's owner.</param>
        public override void Enter(Enemy enemy)
        {
            enemy.SetAnimationTexture("Textures/Enemies/11-Park/SoldierWalk", 5, 5, 30, true);
        }

        /// <summary>
        /// The state machine's current state (i.e. the GenericMicrobe class).
        /// </summary>
        /// <param name="enemy">The state machine's owner.</param>
        public override void Execute(Enemy enemy)
        {
            if (enemy.GorkInVisionRadius)
            {
                // Seeing Gork drops the patrol path so SoldierFollow starts without an old route.
                enemy.IsAlerted = true;
                enemy.Path = null;
                enemy.StateMachine.ChangeState(SoldierFollow.Instance);
            }
            else
            {
                enemy.IsAlerted = false;
                // A new random patrol path is chosen only once the current one is null or used up.
                if (enemy.Path == null || enemy.Path.Count == 0)
                {
                    enemy.Path = PathManager.Path(enemy.Position, PathManager.GetRandomNode(), true);
                }
            }
        }

        /// <summary>
        /// Actions that will be executed once when the state machine makes a 
        /// change to a new state.
        /// </summary>
        /// <param name="enemy">The state machine's owner.</param>
        public override void Exit(Enemy enemy)
        {
        }

        /// <summary>
        /// Whenever the state machine's owner receives a message, it can run this function.
        /// </summary>
        /// <param name="enemy">The state machine's owner.</param>
        /// <param name="msg">The telegram containing message information.</param>
        /// <returns>True if the message was handled, false otherwise.</returns>
        public override bool OnMessage(Enemy enemy, Telegram msg)
        {
            return false;
        }
    }
}

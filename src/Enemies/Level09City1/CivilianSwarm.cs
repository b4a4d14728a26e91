using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level09City1
{
    /// <summary>
    /// A state to enter and keep track of enemies trying to flank Gork.
    /// </summary>
    public class CivilianSwarm : State<Enemy>
    {
        /// <summary>
        /// The static count is shared by every civilian, and it limits how many can swarm at once.
        /// </summary>
        private static int _swarmerCount;

        private static CivilianSwarm _instance;

        private CivilianSwarm()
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
        public static CivilianSwarm Instance
        {
            get
            {
                if (_instance == null)
                {
                    new CivilianSwarm();
                }

                return _instance;
            }
        }

        /// <summary>
        /// The name of the state.
        /// </summary>
        public override string Name
        {
            get { return "Pedestrian Swarm State"; }
        }

        /// <summary>
        /// Actions that will be run now and only now that this state has just been
        /// added as the state machine's current state.
        /// </summary>
        /// <param name="enemy">The state machine's owner.</param>
        public override void Enter(Enemy enemy)
        {
            _swarmerCount++;
            // Above 16 swarmers the new one is turned away; its Exit lowers the count it just
            // raised.
            if (_swarmerCount > 16)
            {
                enemy.StateMachine.ChangeState(CivilianWander.Instance);
            }
        }

        /// <summary>
        /// The state machine's current state (i.e. the GenericMicrobe class).
        /// </summary>
        /// <param name="enemy">The state machine's owner.</param>
        public override void Execute(Enemy enemy)
        {
            if (PathManager.IsBlocked(enemy.Position, GameplayScreen.PlayerGork.Position))
            {
                // Path must not be null here, because Clear would throw.
                enemy.Path.Clear();
                enemy.ResumeRoute();
                enemy.StateMachine.ChangeState(CivilianWander.Instance);
            }
            else
            {
                enemy.FollowingRoute = false;
                enemy.Path.Clear();
                enemy.Path.Enqueue(GameplayScreen.PlayerGork.Position);
            }
        }

        /// <summary>
        /// Actions that will be executed once when the state machine makes a change to a new state.
        /// </summary>
        /// <param name="enemy">The state machine's owner.</param>
        public override void Exit(Enemy enemy)
        {
            _swarmerCount--;
            // The count is kept from going negative if Exit runs more often than Enter.
            if (_swarmerCount < 0)
            {
                _swarmerCount = 0;
            }
        }

        /// <summary>
        /// Whenever the state machine's owner receives a message, it can run this function.
        /// </summary>
        /// <param name="enemy">The state machine's owner.</param>
        /// <param name="msg">The telegram containing message information.</param>
        /// <returns>True if the message was handled, false otherwise.</returns>
        public override bool OnMessage(Enemy enemy, Telegram msg)
        {
            if (msg.MessageType == MessageTypes.ArrivedAtTarget)
            {
                // Reaching Gork's position is marked as handled; Execute sets a new target next
                // update anyway.
                return true;
            }
            else if (msg.MessageType == MessageTypes.ArrivedAtEndOfRoute)
            {
                List<Vector2> route = enemy.GetRandomRoute();
                enemy.StartRoute(route);
                return true;
            }

            return false;
        }
    }
}

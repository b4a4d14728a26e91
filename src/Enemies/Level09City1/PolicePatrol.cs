/*
 * Patrol state for city police. The enemy walks its routes until it spots the player, or until it
 * reaches the end of a route. Spotting the player may alert every security unit and switch to
 * PoliceAlert. At each route end, the shared PoliceCount is compared with POLICE_BUDGET to decide
 * whether this officer is removed or sent on another random route. The state is a lazily created
 * singleton.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level09City1
{
    public class PolicePatrol : State<Enemy>
    {
        public const int POLICE_BUDGET = 6;
        private static PolicePatrol _instance;
        /// <summary>
        /// Only decremented in this state, when a surplus officer is removed.
        /// </summary>
        public static int PoliceCount { get; set; }

        private PolicePatrol()
        {
            if (_instance == null)
                _instance = this;
            else
                throw new Exception("Singleton already created.");
        }

        public static PolicePatrol Instance
        {
            get
            {
                if (_instance == null)
                    new PolicePatrol();
                return _instance;
            }
        }

        public override string Name
        {
            get { return "Police Patrol State"; }
        }

        public override void Enter(Enemy enemy)
        {
            enemy.SetAnimationTexture("Textures/Enemies/09-City1/PoliceWalk", 3, 7, 30, true);
            enemy.Flies = true;
            enemy.IsAlerted = false;
        }

        public override void Execute(Enemy enemy)
        {
            // Sighting is a chance roll against AggressionFactor on each update: a factor of 0.25
            // alerts on about one in four updates while the player is in vision.
            if (Microbes.Random.NextDouble() <= enemy.AggressionFactor && enemy.GorkInVisionRadius)
            {
                List<IGameObject> securityPersonnel = Microbes.ObjectManager.FindObjects(ObjectType.SecurityPersonnel);
                foreach (IGameObject securityUnit in securityPersonnel)
                {
                    // Sent with zero delay to every object of type SecurityPersonnel.
                    MessageDispatcher.Instance.DispatchMsg(0.0f, enemy.Id, securityUnit.Id, MessageTypes.PlayerSighted, null);
                }
                enemy.StateMachine.ChangeState(PoliceAlert.Instance);
            }
            // Route following resumes only when no path is queued and the player is farther away
            // than the vision radius.
            if ((enemy.Path == null || enemy.Path.Count == 0) && (Vector2.Distance(enemy.Position,  GameplayScreen.PlayerGork.Position) > enemy.VisionRadius))
                {
                    if ((enemy.Route == null || enemy.Route.Count == 0) && (enemy.Routes != null && enemy.Routes.Count != 0))
                    {
                        enemy.Route = enemy.GetClosestRoute();
                        // Half the time the closest route is walked backwards.
                        if (Microbes.Random.Next(2) == 0) enemy.Route.Reverse();
                    }
                    if (!enemy.FollowingRoute) enemy.ResumeRoute();
                }
                    
        }

        public override void Exit(Enemy enemy)
        {
            enemy.Flies = false;
        }

        public override bool OnMessage(Enemy enemy, Telegram message)
        {
            if (Microbes.Random.NextDouble() <= enemy.AggressionFactor && (message.MessageType == MessageTypes.PlayerSighted))
            {
                enemy.StateMachine.ChangeState(PoliceAlert.Instance);
                return true;
            }
            if (message.MessageType == MessageTypes.ArrivedAtEndOfRoute)
            {
                // Removal needs strictly more than the budget. With 7 counted, this officer is
                // removed and the count drops to 6. At 6, the officer takes a new random route
                // instead.
                if (PoliceCount > POLICE_BUDGET)
                {
                    enemy.MarkedForDeath = true;
                    PoliceCount--;
                }
                else
                {
                    var newRoute = enemy.GetRandomRoute();
                    enemy.StartRoute(newRoute);
                    return true;
                }
            }
            return false;
        }
    }
}

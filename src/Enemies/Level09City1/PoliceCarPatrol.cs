using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level09City1
{
    public class PoliceCarPatrol : State<Enemy>
    {
        private static PoliceCarPatrol _instance;

        private PoliceCarPatrol()
        {
            if (_instance != null)
                throw (new System.Exception("Singleton already created."));

            _instance = this;
        }

        /// <summary>
        /// Instance of the singleton class, which can be used to
        /// call public methods without instantiating an object.
        /// If the instance does not exist, it is created with this
        /// call.
        /// </summary>
        public static PoliceCarPatrol Instance
        {
            get
            {
                if (_instance == null)
                    new PoliceCarPatrol();

                return _instance;
            }
        }

        public override string Name
        {
            get { return "PoliceCar Patrol State"; }
        }

        /// <summary>
        /// Called when a microbe first enters the PoliceCarPatrol state
        /// </summary>
        public override void Enter(Enemy enemy)
        {
            // set our texture

            enemy.SetAnimationTexture("Textures/Enemies/09-City1/PoliceCar", 1, 1, 30, true);

            // Entering patrol clears the alert.
            enemy.IsAlerted = false;

        }

        /// <summary>
        /// Called every frame
        /// </summary>
        public override void Execute(Enemy enemy)
        {
            // Pursuit
            if (enemy.GorkInVisionRadius)
            {
                // Alert Security personnel
                var secpersons = Microbes.ObjectManager.FindObjects(ObjectType.SecurityPersonnel);
                foreach (var secperson in secpersons)
                {
                    // Every security person is told the player was seen, whatever the distance.
                    MessageDispatcher.Instance.DispatchMsg(0, enemy.Id, secperson.Id, MessageTypes.PlayerSighted, null);
                }

                // ChangeState does not end this method, so the route checks below still run this
                // frame.
                enemy.StateMachine.ChangeState(PoliceCarPursue.Instance);
            }

            // The route is handled only when no path is pending and the player is outside the
            // vision radius.
            if (enemy.Path == null || enemy.Path.Count == 0)
            {


                if (Vector2.Distance(enemy.Position, GameplayScreen.PlayerGork.Position) > enemy.VisionRadius)
                {
                    if (enemy.Route == null || enemy.Route.Count == 0)
                    {
                        if (enemy.Routes != null && enemy.Routes.Count != 0)
                        {
                            // Takes the nearest route and reverses it on half the picks, so
                            // patrols run in both directions.
                            enemy.Route = enemy.GetClosestRoute();

                            if (Microbes.Random.Next(2) == 0)
                                enemy.Route.Reverse();
                        }
                    }

                    // Starts following the route again if the car is not on it already.
                    if (!enemy.FollowingRoute)
                        enemy.ResumeRoute();
                }
            }
        }

        /// <summary>
        /// Called when a microbe first exits the PoliceCarPatrol state
        /// </summary>
        public override void Exit(Enemy enemy)
        {
        }

        /// <summary>
        /// Called when the microbe receives a message
        /// </summary>
        public override bool OnMessage(Enemy enemy, Telegram message)
        {
            // If we need to change to the Pursue State
            if (message.MessageType == MessageTypes.PlayerSighted)
            {
                enemy.StateMachine.ChangeState(PoliceCarPursue.Instance);
                return true;
            }

            if (message.MessageType == MessageTypes.ArrivedAtEndOfRoute)
            {
                // Reaching the end of the route starts it over.
                enemy.RestartRoute();
                return true;
            }

            return false;
        }
    }
}

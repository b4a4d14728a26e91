/*
 * Flee state for civilians. Entering panics the civilian once. Execute either assigns a fresh
 * random route or, when the player is seen, turns the civilian back along its current route. It
 * then switches at once to CivilianWander, so this state acts as a one-step rewrite of the path.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies.Level09City1
{
    public class CivilianFlee : State<Enemy>
    {
        static CivilianFlee _instance;


        CivilianFlee()
        {
            if (_instance != null)
                throw new System.Exception("Singleton already created.");
            _instance = this;
        }


        public static CivilianFlee Instance
        {
            get
            {
                if (_instance == null)
                    new CivilianFlee();
                return _instance;
            }
        }

        #region Overrides

        public override string Name
        {
            get { return "Civilian Flee State"; }
        }


        public override void Enter(Enemy enemy)
        {
            // Guarded so that entering again while already panicked does not double the speed
            // again or count the civilian twice in the shared PanickedCount.
            if (!enemy.IsPanicked)
            {
                enemy.Speed *= 2;
                enemy.IsPanicked = true;
                enemy.PanicTimer = 2;
                Enemy.PanickedCount++;
            }
        }


        public override void Execute(Enemy enemy)
        {
            // Assigned only when the path is non-empty, because the short-circuit skips IndexOf
            // otherwise; the else-if branch runs only in that case.
            int currentIndex;
            
            // check the current route for microbe
            // if none found pick a new route
            if (enemy.Path.Count == 0 || (currentIndex = enemy.Route.IndexOf(enemy.Path.Peek())) == 0)
            {
                int index = Microbes.Random.Next(enemy.Routes.Count);      
                var reverseRoute = Microbes.Random.Next(2) == 0 ? false : true;
                enemy.Route = new List<Vector2>(enemy.Routes[index]);
                if (reverseRoute)
                    enemy.Route.Reverse();
                // If the chosen start is within 500 units, the route is flipped so the civilian
                // begins at the far end.
                if (Vector2.Distance(enemy.Position, enemy.Route[0]) < 500)
                    enemy.Route.Reverse();
                // The civilian is moved straight to the route's start rather than walking there.
                enemy.Position = enemy.Route[0];
                enemy.Path.Clear();
                enemy.FollowingRoute = true;

                foreach (Vector2 point in enemy.Route)
                {
                    enemy.Path.Enqueue(point);
                }
            }
            // if microbe found - try to land ahead of him (reverse)
            else if (Math.Math.InView(enemy.Position, enemy.Rotation, enemy.ViewAngle, enemy.VisionRadius * .75f, GameplayScreen.PlayerGork.Position, GameplayScreen.PlayerGork.Radius))
            {
                enemy.Route.Reverse();

                var points = new List<Vector2>(enemy.Route);
                // Keeps only the points behind the civilian: for route A B C D E with D next
                // (index 3), reversing gives E D C B A, and removing 2 leaves C B A, so it turns
                // back.
                points.RemoveRange(0, enemy.Route.Count - currentIndex);
                enemy.Path.Clear();
                enemy.FollowingRoute = true;

                foreach (Vector2 point in points)
                    enemy.Path.Enqueue(point);
            }

            // Runs on every Execute, so this state never stays active past one update.
            enemy.StateMachine.ChangeState(CivilianWander.Instance);
        }
      

        public override void Exit(Enemy enemy)
        {
        }


        public override bool OnMessage(Enemy enemy, Telegram msg)
        {
            //if message is arrived - do nothing

            if (msg.MessageType == MessageTypes.ArrivedAtTarget)
                return true;

            if (msg.MessageType == MessageTypes.ArrivedAtEndOfRoute)
            {
                // Reaching the end of a route starts another randomly chosen route.
                var route = enemy.GetRandomRoute();
                enemy.StartRoute(route);
                return true;
            }

            return false;
        }


        #endregion
    }
}

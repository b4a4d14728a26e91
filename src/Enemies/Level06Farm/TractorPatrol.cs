using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level06Farm
{
    public class TractorPatrol : State<Enemy>
    {
        #region Singleton Implementation
        static TractorPatrol _instance;

        /// <summary>
        /// TractorPatrol constructor.
        /// </summary>
        TractorPatrol() { if (_instance != null) throw new Exception("Singleton already created."); _instance = this; }

        /// <summary>
        /// Gets the TractorPatrol State singleton instance.
        /// </summary>
        public static TractorPatrol Instance { get { if (_instance == null) new TractorPatrol(); return _instance; } }
        #endregion

        /// <summary>
        /// The name of the state.
        /// </summary>
        public override string Name { get { return "TractorPatrol State"; } }

        /// <summary>
        /// These timings are static, so all tractors share them: the last start time per route, and
        /// the last start time of any tractor.
        /// </summary>
        static float[] _lastStartTime;
        static float _lastTractorStartTime;

        /// <summary>
        /// Performs any logic necessary upon entering a state.
        /// </summary>
        /// <param name="enemy">The enemy that the state is assigned to.</param>
        public override void Enter(Enemy enemy)
        {
            enemy.SetAnimationTexture(@"Textures/Enemies/06-Farm/Tractor", 5, 6, 30, true, true, false);
        }

        /// <summary>
        /// Performs logic for the Execute state.
        /// </summary>
        /// <param name="enemy">The enemy that the state is assigned to.</param>
        public override void Execute(Enemy enemy)
        {
            Tractor tractor = enemy as Tractor;
            if (tractor == null)
                return;

            // The array is sized from the route count of the first tractor to execute.
            if (_lastStartTime == null)
                _lastStartTime = new float[enemy.Routes.Count];

            // A CurrentRouteIndex of -1 marks a tractor with no route. It waits here until it is
            // allowed to start.
            if (tractor.CurrentRouteIndex == -1)
            {
                int randomRouteIndex = Microbes.Random.Next(enemy.Routes.Count);

                // A tractor starts only if no tractor has started in the last 0.5 to 1.0 s and the
                // chosen route has been idle for 1.0 to 1.5 s. Both thresholds are re-rolled every
                // frame.
                if (Time.TimeNow - _lastTractorStartTime > 0.5f + (float)Microbes.Random.NextDouble() / 2
                    && Time.TimeNow - _lastStartTime[randomRouteIndex] > 1f + (float)Microbes.Random.NextDouble()/2)
                {
                    tractor.CurrentRouteIndex = randomRouteIndex;

                    // The route is copied so that reversing it leaves the stored route unchanged.
                    List<Vector2> route = new List<Vector2>(enemy.Routes[tractor.CurrentRouteIndex]);

                    // Odd-indexed routes are driven from their last point back to their first.
                    bool reverse = (tractor.CurrentRouteIndex % 2 == 0 ? false : true);
                    if (reverse)
                        route.Reverse();

                    _lastStartTime[randomRouteIndex] = Time.TimeNow;
                    _lastTractorStartTime = Time.TimeNow;

                    enemy.StartRoute(route);
                    enemy.Speed = enemy.NormalSpeed;
                }
                else
                {
                    // A waiting tractor stands still until a start is allowed.
                    enemy.Speed = 0;
                }
            }

            // An idle tractor never switches to shooting.
            if (tractor.CurrentRouteIndex == -1)
                return;

            if (Microbes.Random.NextDouble() <= enemy.AggressionFactor && enemy.GorkIsInView)
                enemy.StateMachine.ChangeState(TractorShoot.Instance);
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
        /// <param name="msg">The telegram itself.</param>
        /// <returns>True if the telegram has been handled.</returns>
        public override bool OnMessage(Enemy enemy, Telegram msg)
        {
            Tractor tractor = enemy as Tractor;
            if (tractor == null)
                return false;

            if (msg.MessageType == MessageTypes.ArrivedAtEndOfRoute)
            {
                // At the end of a route the tractor is parked off-screen and marked idle, so a
                // later Execute can pick a new route.
                tractor.CurrentRouteIndex = -1;
                enemy.Position = new Vector2(-1000, -1000);
                enemy.Speed = 0;
                return true;
            }

            return false;
        }
    }
}

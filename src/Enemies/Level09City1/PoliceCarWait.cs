/*
 * Parked state for the police car. Entering clears both path and route and stops route following.
 * The car then waits until Gork is more than three vision radii away before reloading its first
 * route and resuming patrol.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level09City1
{
	public class PoliceCarWait : State<Enemy>
	{
		private PoliceCarWait()
		{
			if (_instance != null)
			{
				throw new Exception("Singleton already created.");
			}
			_instance = this;
		}

		private static PoliceCarWait _instance;
		public static PoliceCarWait Instance
		{
			get
			{
				if (_instance == null)
				{
					new PoliceCarWait();
				}
				return _instance;
			}
		}

		public override string Name
		{
			get
			{
				return "PoliceCar Wait State";
			}
		}

		public override void Enter(Enemy enemy)
		{
			enemy.Path.Clear();
			enemy.Route.Clear();
			enemy.FollowingRoute = false;
		}

		public override void Execute(Enemy enemy)
		{
			// Squared distance against nine times the squared radius means three radii: with a
			// radius of 300, the car leaves once Gork is beyond 900.
			if (Vector2.DistanceSquared(GameplayScreen.PlayerGork.Position, enemy.Position) > (enemy.VisionRadiusSquared * 9f))
			{
				// A new list is made, so later changes to Route do not alter the stored Routes[0]
				// list.
				enemy.Route = new List<Vector2>(enemy.Routes[0]);
				enemy.ResumeRoute();
				enemy.StateMachine.ChangeState(PoliceCarPatrol.Instance);
			}
		}

		public override void Exit(Enemy enemy)
		{
		}

		public override bool OnMessage(Enemy enemy, Telegram message)
		{
			// End-of-route messages restart the route and are reported as handled.
			if (message.MessageType == MessageTypes.ArrivedAtEndOfRoute)
			{
				enemy.RestartRoute();
				return true;
			}

			return false;
		}
	}
}

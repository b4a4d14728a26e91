/*
 * One-step alert state for the flying camera. On entry it swaps to the alert texture, picks a few
 * security personnel and sends each one a SecurityAlert message carrying Gork's current position.
 * On its first Execute it hands over to the attack state if Gork is in view, or back to patrol
 * otherwise.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level04Security
{
	public class FlyingCameraAlerted : State<Enemy>
	{
		private FlyingCameraAlerted()
		{
			if (_instance != null)
			{
				throw new Exception("Singleton already created.");
			}
			_instance = this;
		}

		private static FlyingCameraAlerted _instance;
		public static FlyingCameraAlerted Instance
		{
			get
			{
				if (_instance == null)
				{
					new FlyingCameraAlerted();
				}
				return _instance;
			}
		}

		public override string Name
		{
			get
			{
				return "Flying Camera Alerted State";
			}
		}

		public override void Enter(Enemy enemy)
		{
			enemy.SetAnimationTexture("Textures/Enemies/04-Security1/FlyingCameraAlerted", 1, 1, 30, true, true, false);
			// Alert Guards
			var securityPersonnel = Microbes.ObjectManager.FindObjects(ObjectType.SecurityPersonnel);

			List<IGameObject> nearestSecurity = new List<IGameObject>();
			foreach (var security in securityPersonnel)
			{
				// The number of guards alerted grows with difficulty: difficulty 2 gives 3 guards.
				// The first guards found fill these slots.
				if (nearestSecurity.Count < 1 + Microbes.Options.Difficulty)
				{
					nearestSecurity.Add(security);
				}
				else
				{
					// Once the slots are full, each further guard replaces the first kept guard
					// that is farther from Gork than it, and the scan moves on.
					for (int i = 0; i < nearestSecurity.Count; ++i)
					{
						if (Vector2.Distance(security.Position, GameplayScreen.PlayerGork.Position) <
							Vector2.Distance(nearestSecurity[i].Position, GameplayScreen.PlayerGork.Position))
						{
							nearestSecurity[i] = security;
							break;
						}
					}
				}
			}

			foreach (var guard in nearestSecurity)
			{
				// The message has zero delay and sender 0; its payload is Gork's position at the
				// moment of the alert.
				MessageDispatcher.Instance.DispatchMsg(0.0f, 0, guard.Id, MessageTypes.SecurityAlert, GameplayScreen.PlayerGork.Position);
			}
			enemy.IsAlerted = true;
		}

		public override void Execute(Enemy enemy)
		{
			if (enemy.GorkIsInView)
			{
				enemy.StateMachine.ChangeState(FlyingCameraAttack.Instance);
			}
			else
			{
				enemy.StateMachine.ChangeState(FlyingCameraPatrol.Instance);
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

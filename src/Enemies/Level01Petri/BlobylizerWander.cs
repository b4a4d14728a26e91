/*
 * Wander state for an enemy. While Gork is outside its vision, it picks random destinations across
 * the map and follows a pathfinder route to each one. Once Gork is seen, it may switch to the
 * attack state. The state is a shared singleton that keeps no per-enemy data, so everything it
 * needs is read from the Enemy passed in.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level01Petri
{
	public class BlobylizerWander : State<Enemy>
	{
		private BlobylizerWander()
		{
			// The constructor registers itself, so only Instance creates it and a second
			// construction throws.
			if (_instance != null)
			{
				throw new Exception("Singleton already created.");
			}
			_instance = this;
		}

		private static BlobylizerWander _instance;
		public static BlobylizerWander Instance
		{
			get
			{
				if (_instance == null)
				{
					new BlobylizerWander();
				}
				return _instance;
			}
		}

		public override string Name
		{
			get { return "BlobylizerWander State"; }
		}

		public override void Enter(Enemy entity)
		{
			entity.Path.Clear();
		}

		public override void Execute(Enemy enemy)
		{
			if (enemy.GorkInVisionRadius)
			{
				// The roll happens on each call, so the chance of attacking per call equals
				// AggressionFactor; until a roll passes, the enemy plans no new path.
				if (Microbes.Random.NextDouble() <= enemy.AggressionFactor)
				{
					enemy.StateMachine.ChangeState(BlobylizerAttack.Instance);
				}
				return;
			}

			if (enemy.Path.Count == 0)
			{
				// Random.Next excludes its upper bound, so each coordinate lies between 100 and
				// 3995.
				Vector2 targetPosition = new Vector2(Microbes.Random.Next(100, 3996),
					Microbes.Random.Next(100, 3996));
				Queue<Vector2> path = PathManager.Path(enemy.Position, targetPosition, enemy.CollisionCircle.Radius, false);
				enemy.Path = PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);
			}
		}

		public override void Exit(Enemy entity)
		{
		}

		public override bool OnMessage(Enemy entity, Telegram msg)
		{
			return false;
		}
	}
}

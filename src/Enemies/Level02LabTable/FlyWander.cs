/*
 * Idle state for the fly. It clears the alert flag and keeps the fly drifting between random
 * points in the middle of the level. This continues until Gork outgrows the fly or comes into
 * view.
 */
using System;

namespace Selvavan.Microbes.Enemies.Level02LabTable
{
	public class FlyWander : State<Enemy>
	{
		private FlyWander()
		{
			if (_instance != null)
			{
				throw new Exception("Singleton already created.");
			}
			_instance = this;
		}

		private static FlyWander _instance;
		public static FlyWander Instance
		{
			get
			{
				if (_instance == null)
				{
					new FlyWander();
				}
				return _instance;
			}
		}

		public override string Name
		{
			get { return "FlyWander State"; }
		}

		public override void Enter(Enemy entity)
		{
			entity.IsAlerted = false;
		}

		public override void Execute(Enemy enemy)
		{
			// This is done so that Gork is able to more easily leave the microbe
			// and so the player doesn't suspect the fly of being an Enemy
			if (enemy.EffectiveSize < GameplayScreen.PlayerGork.EffectiveSize)
			{
				enemy.StateMachine.ChangeState(GenericHeadOffCameraAndDie.Instance);
				return;
			}
			if (enemy.GorkInVisionRadius)
			{
				enemy.StateMachine.ChangeState(FlyPursue.Instance);
				return;
			}
			// A single waypoint is queued straight onto the path without pathfinding, and only
			// once the previous one has been used up.
			if ((enemy.Path != null) && (enemy.Path.Count == 0))
			{
				// The bounds use integer division before multiplying: a level 4000 wide gives x
				// from 500 up to but not including 3500, the middle three quarters.
				enemy.Path.Enqueue(new Microsoft.Xna.Framework.Vector2(Microbes.Random.Next((int)GameplayScreen.LevelExtents.X / 8, (int)GameplayScreen.LevelExtents.X / 8 * 7),
					Microbes.Random.Next((int)GameplayScreen.LevelExtents.Y / 8, (int)GameplayScreen.LevelExtents.Y / 8 * 7)));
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

/*
 * Idle state for the chicken. It roams between random points in the middle of the level, routed
 * through the path manager, until Gork comes into vision. At that point it flees if it is smaller
 * than Gork and pursues otherwise.
 */
using System;

namespace Selvavan.Microbes.Enemies.Level06Farm
{
	public class ChickenWander : State<Enemy>
	{
		private ChickenWander()
		{
			if (_instance != null)
			{
				throw new Exception("Singleton already created.");
			}
			_instance = this;
		}

		private static ChickenWander _instance;
		public static ChickenWander Instance
		{
			get
			{
				if (_instance == null)
				{
					new ChickenWander();
				}
				return _instance;
			}
		}

		public override string Name
		{
			get { return "ChickenWander State"; }
		}

		public override void Enter(Enemy enemy)
		{
			enemy.IsAlerted = false;
		}

		public override void Execute(Enemy enemy)
		{
			if (enemy.GorkInVisionRadius)
			{
				// Size is compared only when Gork is visible, so a smaller chicken keeps roaming
				// until then.
				if (enemy.EffectiveSize < GameplayScreen.PlayerGork.EffectiveSize)
				{
					enemy.StateMachine.ChangeState(ChickenFlee.Instance);
					return;
				}
				enemy.StateMachine.ChangeState(ChickenPursue.Instance);
				return;
			}
			// A new destination is planned only after the previous path has been walked; a null
			// path skips planning entirely.
			if ((enemy.Path != null) && (enemy.Path.Count == 0))
			{
				// Create a new path to a random position.
				var randomXPosition = Microbes.Random.Next((int)GameplayScreen.LevelExtents.X / 8, (int)GameplayScreen.LevelExtents.X / 8 * 7);
				// The bound is integer division then times 7, so an extent of 4000 gives 500 to
				// 3499, the middle three quarters.
				var randomYPosition = Microbes.Random.Next((int)GameplayScreen.LevelExtents.Y / 8, (int)GameplayScreen.LevelExtents.Y / 8 * 7);
				var randomPosition = new Microsoft.Xna.Framework.Vector2(randomXPosition, randomYPosition);

				var path = PathManager.Path(enemy.Position, randomPosition, enemy.CollisionCircle.Radius, false);
				enemy.Path = PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);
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

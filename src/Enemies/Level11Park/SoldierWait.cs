/*
 * Standing state for the soldier. It shows the standing texture and turns a tenth of the way
 * toward Gork every update. On a random roll, it checks whether Gork is in its view cone and
 * switches to shooting when he is.
 */
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies.Level11Park
{
	public class SoldierWait : State<Enemy>
	{
		private SoldierWait()
		{
			if (_instance != null)
			{
				throw new System.Exception("Singleton already created.");
			}
			_instance = this;
		}

		private static SoldierWait _instance;
		public static SoldierWait Instance
		{
			get
			{
				if (_instance == null)
				{
					new SoldierWait();
				}
				return _instance;
			}
		}

		public override string Name
		{
			get { return "SoldierWait State"; }
		}

		public override void Enter(Enemy enemy)
		{
			enemy.SetAnimationTexture("Textures/Enemies/11-Park/SoldierStand", 1, 1, 30, true, true, false);
		}

		public override void Execute(Enemy enemy)
		{
			enemy.Rotation += Math.Math.AngleBetweenVectors(Math.Math.VectorFromAngle(enemy.Rotation), (GameplayScreen.PlayerGork.Position - enemy.Position)) * 0.1f;

			// With an AggressionFactor of 0.25, about one call in four runs the view check; other
			// calls leave IsAlerted as it was.
			if (Microbes.Random.NextDouble() <= enemy.AggressionFactor)
			{
				// Only three quarters of the vision radius counts here, and Gork's radius is
				// included in the test.
				bool playerInView = Math.Math.InView(enemy.Position, enemy.Rotation, enemy.ViewAngle,
					enemy.VisionRadius * 0.75f, GameplayScreen.PlayerGork.Position, GameplayScreen.PlayerGork.Radius);

				if (playerInView)
				{
					enemy.IsAlerted = true;
					enemy.StateMachine.ChangeState(SoldierShoot.Instance);
					return;
				}

				enemy.IsAlerted = false;
			}
		}

		public override void Exit(Enemy enemy)
		{
		}

		public override bool OnMessage(Enemy enemy, Telegram msg)
		{
			return false;
		}
	}
}

/*
 * Mech walking state: entry sets the walk animation. Each Execute then either switches to
 * MechStand when the player is close, or rebuilds a smoothed path to the player.
 */
namespace Selvavan.Microbes.Enemies.Level12Pentagon
{
	public class MechWalk : State<Enemy>
	{
	  #region State<Enemy> Members

		#region Singleton

		private static MechWalk _instance;

		private MechWalk()
		{
			if (_instance != null)
				throw new System.Exception("Singleton already created.");

		  _instance = this;
		}

		#endregion

		public static MechWalk Instance
		{
			get
			{
				if (_instance == null)
					new MechWalk();
				return _instance;
			}
		}

		public override string Name
		{
			get { return "Mech Walk State"; }
		}

		public override void Enter(Enemy enemy)
    {
      enemy.SetAnimationTexture("Textures/Enemies/12-Pentagon/MechWalk", 4, 6, 15, true, true, false);
    }

		public override void Execute(Enemy enemy)
		{
			// Switch to MechStand
			if (Microsoft.Xna.Framework.Vector2.DistanceSquared(enemy.Position, GameplayScreen.PlayerGork.Position) <
				enemy.VisionRadiusSquared * 0.75f)
			{
				// This runs when the squared distance is under three quarters of the squared
				// vision radius; a vision radius of 400 stops the walk inside about 346 units.
				enemy.StateMachine.ChangeState(MechStand.Instance);
			}
			else
			{
				// While walking, a fresh path replaces the old one every frame.
				System.Collections.Generic.Queue<Microsoft.Xna.Framework.Vector2> path =
							PathManager.Path(enemy.Position, GameplayScreen.PlayerGork.Position, enemy.CollisionCircle.Radius, false);
				enemy.Path = PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);

			}
		}
    
		public override void Exit(Enemy enemy)
		{
		}

		public override bool OnMessage(Enemy enemy, Telegram msg)
		{
			return false;
		}
		#endregion
	}
}

namespace Selvavan.Microbes.Enemies.Level02LabTable
{
	/// <summary>
	/// Chases the player on a smoothed path rebuilt every update. It drops back to patrol once the
	/// player is outside the vision radius.
	/// </summary>
	public class SpiderPursue : State<Enemy>
	{
	  #region State<Enemy> Members

		#region Singleton

		private static SpiderPursue _instance;

		private SpiderPursue()
		{
			if (_instance != null)
				throw new System.Exception("Singleton already created.");

		  _instance = this;
		}

		#endregion

		public static SpiderPursue Instance
		{
			get
			{
				if (_instance == null)
					new SpiderPursue();
				return _instance;
			}
		}

		public override string Name
		{
			get { return "SpiderPursue State"; }
		}

		public override void Enter(Enemy entity)
		{
		}

		public override void Execute(Enemy enemy)
		{
		  if (!enemy.GorkInVisionRadius)
        enemy.StateMachine.ChangeState(SpiderPatrol.Instance);
		  else
		  {
		    Microsoft.Xna.Framework.Vector2 destination = GameplayScreen.PlayerGork.Position;
        System.Collections.Generic.Queue<Microsoft.Xna.Framework.Vector2> path =
          Selvavan.Microbes.PathManager.Path(enemy.Position, destination, enemy.CollisionCircle.Radius, false);
		    // Recomputing each update keeps the path on the player's current position, at the cost
		    // of one path search per spider per update.
		    enemy.Path = Selvavan.Microbes.PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);
		  }
		}

		public override void Exit(Enemy entity)
		{
		}

		public override bool OnMessage(Enemy entity, Telegram msg)
		{
			return false;
		}
		#endregion
	}
}

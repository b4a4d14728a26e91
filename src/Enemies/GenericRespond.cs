/*
 * Enemy state for reacting to the player while in sight. Each Execute replaces the path with one
 * point: a flee point if the enemy is smaller than the player, otherwise the player's position.
 * The state hands back to GenericWander once the player leaves vision.
 */
namespace Selvavan.Microbes.Enemies
{
	public class GenericRespond : State<Enemy>
	{
	  #region State<Enemy> Members

		#region Singleton

		private static GenericRespond _instance;

		private GenericRespond()
		{
			if (_instance != null)
				throw new System.Exception("Singleton already created.");

			_instance = this;
		}

		#endregion

		public static GenericRespond Instance
		{
			get
			{
				if (_instance == null)
					new GenericRespond();
				return _instance;
			}
		}

		public override string Name
		{
			get { return "GenericRespond State"; }
		}

		public override void Enter(Enemy entity)
		{
			entity.Path.Clear();
		}

		public override void Execute(Enemy enemy)
		{
		  if (!enemy.GorkInVisionRadius)
		  {
          enemy.StateMachine.ChangeState(GenericWander.Instance);
          return;
		  }

		  // The flee point is the player's position mirrored through the enemy. With the enemy at
		  // (10,0) and the player at (4,0), the point is 2*(10,0) - (4,0) = (16,0), directly away
		  // from the player.
		  Microsoft.Xna.Framework.Vector2 destination = enemy.EffectiveSize < GameplayScreen.PlayerGork.EffectiveSize ?
		    2 * enemy.Position - GameplayScreen.PlayerGork.Position : GameplayScreen.PlayerGork.Position;

		  enemy.Path.Clear();
    	enemy.Path.Enqueue(destination);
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

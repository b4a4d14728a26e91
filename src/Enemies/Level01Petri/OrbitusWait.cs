/*
 * The path is cleared on entry. Each Execute checks attack range before vision, and PlayerSighted
 * and ArrivedAtTarget messages are handled as in OrbitusSeek.
 */
namespace Selvavan.Microbes.Enemies.Level01Petri
{
	/// <summary>
	/// Idle state for Orbitus between seeking and attacking. It holds still until it sees the
	/// player or is told where the player is.
	/// </summary>
	public class OrbitusWait : State<Enemy>
	{
	  #region State<Enemy> Members

		#region Singleton

		private static OrbitusWait _instance;

		private OrbitusWait()
		{
			if (_instance != null)
			  throw new System.Exception("Singleton already created.");

		  _instance = this;
		}

		#endregion

		public static OrbitusWait Instance
		{
			get
			{
				if (_instance == null)
					new OrbitusWait();
				return _instance;
			}
		}

		public override string Name
		{
			get { return "OrbitusWait State"; }
		}

		public override void Enter(Enemy entity)
		{
			entity.Path.Clear();
		}

		public override void Execute(Enemy enemy)
		{
		  // Attacking needs the player in attack range (argument 0) plus a passed AggressionFactor
		  // roll. If the roll fails but the player is within vision, the enemy switches to seeking
		  // instead.
		  if (enemy.GorkInAttackRange(0) && Microbes.Random.NextDouble() <= enemy.AggressionFactor)
        enemy.StateMachine.ChangeState(OrbitusAttack.Instance);
		  else if (enemy.GorkInVisionRadius)
        enemy.StateMachine.ChangeState(OrbitusSeek.Instance);
		}
    
		public override void Exit(Enemy entity)
		{
		}

		public override bool OnMessage(Enemy entity, Telegram msg)
		{
			if (msg.MessageType == MessageTypes.PlayerSighted && msg.ExtraInfo is Microsoft.Xna.Framework.Vector2)
			{
        System.Collections.Generic.Queue<Microsoft.Xna.Framework.Vector2> path = Selvavan.Microbes.PathManager.Path(entity.Position, (Microsoft.Xna.Framework.Vector2)msg.ExtraInfo, entity.CollisionCircle.Radius, false);
				// A path from PlayerSighted is stored without any state change, so the enemy stays
				// in this state with a non-empty path.
				entity.Path = Selvavan.Microbes.PathManager.SmoothPath(entity.Position, path, entity.CollisionCircle.Radius);
				return true;
			}

			if (msg.MessageType == MessageTypes.ArrivedAtTarget)
			{
        entity.StateMachine.ChangeState(OrbitusWait.Instance);
				return true;
			}

			return false;
		}
		#endregion
	}
}

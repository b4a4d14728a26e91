/*
 * Two Orbitus states. OrbitusSeek follows paths built from PlayerSighted messages. It falls back
 * to OrbitusWait on ArrivedAtTarget or an empty path, and rolls each Execute to attack while the
 * player is visible. OrbitusAttack sets the alerted flag and broadcasts the player's position as
 * PlayerSighted to every enemy. It then chases the player directly until they leave vision,
 * clearing the flag on exit.
 */
using System.Collections.Generic;

namespace Selvavan.Microbes.Enemies.Level01Petri
{
	public class OrbitusSeek : State<Enemy>
	{
		#region State<Enemy> Members

		#region Singleton

		/// <summary>
		/// Only one shared instance exists: Instance creates it on first use, and a second
		/// construction throws.
		/// </summary>
		private static OrbitusSeek _instance;

		private OrbitusSeek()
		{
			if (_instance != null)
				throw new System.Exception("Singleton already created.");

		  _instance = this;
		}

		#endregion

	  public static OrbitusSeek Instance
	  {
	    get
	    {
	      if (_instance == null)
	        new OrbitusSeek();
	      return _instance;
	    }
	  }

		public override string Name
		{
			get { return "OrbitusSeek State"; }
		}

		public override void Enter(Enemy entity)
		{
		}

		public override void Execute(Enemy enemy)
		{
		  if (enemy.GorkInVisionRadius)
		  {
		    // NextDouble lies in [0,1), so an AggressionFactor of 0.25 switches on about a quarter
		    // of the frames the player is seen. Either way, the path check below is skipped while
		    // the player is visible.
		    if (Microbes.Random.NextDouble() <= enemy.AggressionFactor)
		      enemy.StateMachine.ChangeState(OrbitusAttack.Instance);
		    return;
		  }

		  if (enemy.Path.Count == 0)
		    enemy.StateMachine.ChangeState(OrbitusWait.Instance);
		}

		public override void Exit(Enemy entity)
		{
		}

		public override bool OnMessage(Enemy entity, Telegram msg)
		{
			if (msg.MessageType == MessageTypes.PlayerSighted && msg.ExtraInfo is Microsoft.Xna.Framework.Vector2)
			{
				// The path to the sighted point is built and smoothed from the current position
				// and collision radius, and it replaces any earlier path.
				Queue<Microsoft.Xna.Framework.Vector2> path = PathManager.Path(entity.Position, (Microsoft.Xna.Framework.Vector2)msg.ExtraInfo, entity.CollisionCircle.Radius, false);
				entity.Path = PathManager.SmoothPath(entity.Position, path, entity.CollisionCircle.Radius);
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

	public class OrbitusAttack : State<Enemy>
	{
		#region State<Enemy> Members

		#region Singleton

		private static OrbitusAttack _instance;

		private OrbitusAttack()
		{
			if (_instance != null)
				throw new System.Exception("Singleton already created.");

		  _instance = this;
		}

		#endregion

		public static OrbitusAttack Instance
		{
			get
			{
				if (_instance == null)
					new OrbitusAttack();
				return _instance;
			}
		}

		public override string Name
		{
			get { return "OrbitusAttack State"; }
		}

		public override void Enter(Enemy entity)
		{
			entity.IsAlerted = true;
			List<IGameObject> enemies = Microbes.ObjectManager.FindObjects(ObjectType.Enemy);
			foreach (IGameObject gameObject in enemies)
			{
				if (gameObject is Enemy)
					MessageDispatcher.Instance.DispatchMsg(0, 0, gameObject.Id, MessageTypes.PlayerSighted,
					                                       GameplayScreen.PlayerGork.Position);
			}

			entity.Path.Clear();
		}

		public override void Execute(Enemy enemy)
		{
		  if (!enemy.GorkInVisionRadius)
		  {
		    enemy.StateMachine.ChangeState(OrbitusWait.Instance);
		    return;
		  }

		  // The path is reset to the player's current position on every Execute, so the chase does
		  // not go through PathManager.
		  enemy.Path.Clear();
		  enemy.Path.Enqueue(GameplayScreen.PlayerGork.Position);
		}
    
		public override void Exit(Enemy entity)
		{
			entity.IsAlerted = false;
		}

		public override bool OnMessage(Enemy entity, Telegram msg)
		{
			return false;
		}
		#endregion
	}
}

/*
 * Spider patrol state: entry clears the alerted flag, and each Execute switches to SpiderPursue
 * once the player is within vision radius.
 */
namespace Selvavan.Microbes.Enemies.Level02LabTable
{
	public class SpiderPatrol : State<Enemy>
	{
	  #region State<Enemy> Members

		#region Singleton

		/// <summary>
		/// Only one shared instance exists, created lazily by Instance; a second construction
		/// throws.
		/// </summary>
		private static SpiderPatrol _instance;

		private SpiderPatrol()
		{
			if (_instance != null)
				throw new System.Exception("Singleton already created.");

		  _instance = this;
		}

		#endregion

		public static SpiderPatrol Instance
		{
			get
			{
				if (_instance == null)
					new SpiderPatrol();
				return _instance;
			}
		}

		public override string Name
		{
			get { return "SpiderPatrol State"; }
		}

		public override void Enter(Enemy entity)
		{
			entity.IsAlerted = false;
		}

		public override void Execute(Enemy enemy)
		{
			if (enemy.GorkInVisionRadius)
        enemy.StateMachine.ChangeState(SpiderPursue.Instance);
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

/*
 * Cockroach attack state: entry sets the alerted flag and clears the path. Each Execute then turns
 * the enemy a tenth of the way toward the player, and switches to CockRoachPursue once the player
 * is out of attack range.
 */
namespace Selvavan.Microbes.Enemies.Level02LabTable
{
	public class CockRoachAttack : State<Enemy>
	{
		#region State<Enemy> Members

		#region Singleton

		private static CockRoachAttack _instance;

		private CockRoachAttack()
		{
			if (_instance != null)
          throw new System.Exception("Singleton already created.");
      _instance = this;
		}

		#endregion

		public static CockRoachAttack Instance
		{
			get
			{
				if (_instance == null)
					new CockRoachAttack();
				return _instance;
			}
		}

		public override string Name
		{
			get { return "CockRoachAttack State"; }
		}

		public override void Enter(Enemy enemy)
		{
      enemy.IsAlerted = true;
      enemy.Path.Clear();
		}

		public override void Execute(Enemy enemy)
		{
		  if (!enemy.GorkInAttackRange(0))
		    enemy.StateMachine.ChangeState(CockRoachPursue.Instance);

      Microsoft.Xna.Framework.Vector2 direction = GameplayScreen.PlayerGork.Position - enemy.Position;
      // Turning by 0.1 of the remaining angle eases the rotation: a 90 degree gap closes by 9,
      // then by 8.1, and so on. The turn is still applied on the frame that requests the pursue
      // state.
      enemy.Rotation += 0.1f * Selvavan.Math.Math.AngleBetweenVectors(Selvavan.Math.Math.VectorFromAngle(enemy.Rotation), direction);
		}
    
		public override void Exit(Enemy enemy)
		{
		}

		public override bool OnMessage(Enemy enemy, Telegram message)
		{
			return false;
		}
		#endregion
	}
}

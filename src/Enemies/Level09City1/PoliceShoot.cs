/*
 * Police firing state. Entry starts the aim animation and subscribes to the enemy's
 * animation-ended event. When that event fires, the handler plays a shot sound, spawns a bullet at
 * the enemy's position and rotation, and moves the enemy to PoliceAlert. Exit removes the handler
 * again.
 */
using System;

namespace Selvavan.Microbes.Enemies.Level09City1
{
	public class PoliceShoot : State<Enemy>
	{
	  #region State<Enemy> Members

		#region Singleton

		private static PoliceShoot _instance;

		private PoliceShoot()
		{
			if (_instance != null)
        throw new Exception("Singleton already created.");
		  _instance = this;
		}

		#endregion

		public static PoliceShoot Instance
		{
			get
			{
				if (_instance == null)
					new PoliceShoot();
				return _instance;
			}
		}

		public override string Name
		{
			get { return "Police Shoot State"; }
		}

		public override void Enter(Enemy enemy)
		{
			enemy.SetAnimationTexture("Textures/Enemies/09-City1/PoliceAim", 2, 11, 30, true, false, false);
		  enemy.AnimationEndedEvent += EnemyAnimationEndedEvent;
		}
    
    private void EnemyAnimationEndedEvent(object sender, EventArgs e)
    {
      // This one handler is shared by every enemy in this state, so the enemy is taken from
      // sender; non-Enemy senders are ignored.
      var enemy = sender as Enemy;
      if (enemy != null)
      {
        Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.PoliceBullet);
        Microbes.ObjectManager.AddObject(new Bullet(enemy.Position, enemy.Rotation, enemy.Scale * .5f, 4 * enemy.Scale, false, 3f));
        enemy.StateMachine.ChangeState(PoliceAlert.Instance);
      }
    }

		public override void Execute(Enemy enemy)
		{
		}
    
		public override void Exit(Enemy enemy)
		{
		  enemy.AnimationEndedEvent -= EnemyAnimationEndedEvent;
		}

		public override bool OnMessage(Enemy enemy, Telegram msg)
		{
			return false;
		}
		#endregion
	}
}

/*
 * Shooting state for the tank. Entering switches to the shooting animation, fires one bullet from
 * the tank's position along its facing and plays the shot sound. When that animation ends, the
 * handler returns the tank to the Tank state. The handler is attached in Enter and detached in
 * Exit.
 */
using System;

namespace Selvavan.Microbes.Enemies.Level11Park
{
	public class TankShoot : State<Enemy>
	{
		private TankShoot()
		{
			if (_instance != null)
			{
				throw new Exception("Singleton already created.");
			}
			_instance = this;
		}

		private static TankShoot _instance;
		public static TankShoot Instance
		{
			get
			{
				if (_instance == null)
				{
					new TankShoot();
				}
				return _instance;
			}
		}

		public override string Name
		{
			get { return "TankShoot State"; }
		}

		public override void Enter(Enemy enemy)
		{
			enemy.SetAnimationTexture("Textures/Enemies/11-Park/TankShoot", 3, 5, 30, true, false, false);
			// The handler is static, so the same delegate is removed in Exit whichever tank added
			// it.
			enemy.AnimationEndedEvent += FinishShooting;
			Microbes.ObjectManager.AddObject(new Bullet(enemy.Position, enemy.Rotation, enemy.Scale, enemy.Scale * 8, false, 5));
			Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.TankShoot);
		}

		public override void Execute(Enemy enemy)
		{
		}

		public override void Exit(Enemy enemy)
		{
			enemy.AnimationEndedEvent -= FinishShooting;
		}

		public override bool OnMessage(Enemy enemy, Telegram msg)
		{
			return false;
		}

		public static void FinishShooting(object sender, EventArgs arguments)
		{
			// Senders that are not an Enemy are ignored.
			Enemy enemy = sender as Enemy;
			if (enemy != null)
			{
				enemy.StateMachine.ChangeState(Tank.Instance);
			}
		}
	}
}

/*
 * One shared state makes a mech enemy fire once and then stand. Enter plays a sound, starts the
 * shoot animation, subscribes to the animation's end and spawns a bullet and a muzzle flash. The
 * end handler switches the enemy to MechStand, and Exit unsubscribes.
 */
using System;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level12Pentagon
{
	public class MechLeftShoot : State<Enemy>
	{
		#region Singleton implementation
		private static MechLeftShoot _instance;
		private MechLeftShoot ()
		{
			// Only one instance may exist, and Instance creates it on first use.
			if (_instance != null)
				throw new Exception ("Singleton already created.");
			_instance = this;
		}
		public static MechLeftShoot Instance
		{
			get
			{
				if (_instance == null)
					new MechLeftShoot ();
				return _instance;
			}
		}
		#endregion Singleton implementation
		
		public override string Name { get { return "Mech Left Shoot State"; } }
		
		public override void Enter (Enemy enemy)
		{
			Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.Bullet);
			enemy.SetAnimationTexture ("Textures/Enemies/12-Pentagon/MechLeftShoot", 3, 5, 30, true, false, false);
			enemy.AnimationEndedEvent += animationEndedEvent;
			Vector2 orientation = new Vector2((float)-System.Math.Sin(enemy.Rotation),
				(float)System.Math.Cos(enemy.Rotation));
			// The shot starts 28 × Scale along (sin, -cos) of Rotation. At Rotation 0 it starts at
			// Position with Y reduced by 28 × Scale.
			Vector2 bulletPosition = enemy.Position - orientation*28*enemy.Scale;
		    Microbes.ObjectManager.AddObject(new Bullet(bulletPosition, enemy.Rotation, enemy.Scale, 5f, true, 4f));
		    Microbes.ObjectManager.AddObject(new MuzzleFlash(bulletPosition, enemy.Rotation, enemy.Scale*2f));
		}
		
		private void animationEndedEvent(object sender, System.EventArgs e)
		{
			// Every enemy in this state shares the one instance, so the enemy comes from sender
			// rather than from a field.
			Enemy enemy = sender as Enemy;
			if (enemy != null)
			{
				enemy.StateMachine.ChangeState(MechStand.Instance);
			}
		}
		
		public override void Execute (Enemy enemy)
		{
		}
		
		public override void Exit (Enemy enemy)
		{
			enemy.AnimationEndedEvent -= animationEndedEvent;
		}
		
		public override bool OnMessage (Enemy enemy, Telegram msg)
		{
			return  false;
		}
	}
}

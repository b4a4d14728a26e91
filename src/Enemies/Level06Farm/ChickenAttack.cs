/*
 * Attack state for the chicken. Entering marks it alerted, drops its path and plays the chicken
 * sound. Each update turns it a tenth of the way toward Gork, and it hands over to the pursue
 * state once Gork leaves attack range.
 */
using System;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies.Level06Farm
{
	public class ChickenAttack : State<Enemy>
	{
		private ChickenAttack()
		{
			if (_instance != null)
			{
				throw new Exception("Singleton already created.");
			}
			_instance = this;
		}

		private static ChickenAttack _instance;
		public static ChickenAttack Instance
		{
			get
			{
				if (_instance == null)
				{
					new ChickenAttack();
				}
				return _instance;
			}
		}

		public override string Name
		{
			get { return "ChickenAttack State"; }
		}

		public override void Enter(Enemy enemy)
		{
			enemy.IsAlerted = true;
			enemy.Path.Clear();
			Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.Chicken);
		}

		public override void Execute(Enemy enemy)
		{
			if (!enemy.GorkInAttackRange(0))
			{
				// No return follows, so the chicken still turns on the call that leaves this
				// state.
				enemy.StateMachine.ChangeState(ChickenPursue.Instance);
			}
			Vector2 directionToGork = GameplayScreen.PlayerGork.Position - enemy.Position;
			enemy.Rotation += 0.1f * Math.Math.AngleBetweenVectors(Math.Math.VectorFromAngle(enemy.Rotation), directionToGork);
		}

		public override void Exit(Enemy enemy)
		{
		}

		public override bool OnMessage(Enemy enemy, Telegram message)
		{
			return false;
		}
	}
}

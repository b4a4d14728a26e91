/*
 * Attack state for the fly. It marks the fly alerted, shows the attack animation and keeps turning
 * it to face Gork. The fly leaves for the dying state once Gork outgrows it, or for the pursue
 * state once Gork is out of attack range.
 */
using System;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies.Level02LabTable
{
	public class FlyAttack : State<Enemy>
	{
		private FlyAttack()
		{
			if (_instance != null)
			{
				throw new Exception("Singleton already created.");
			}
			_instance = this;
		}

		private static FlyAttack _instance;
		public static FlyAttack Instance
		{
			get
			{
				if (_instance == null)
				{
					new FlyAttack();
				}
				return _instance;
			}
		}

		public override string Name
		{
			get { return "FlyAttack State"; }
		}

		public override void Enter(Enemy entity)
		{
			entity.IsAlerted = true;
			entity.SetAnimationTexture("Textures/Enemies/02-LabTable/FlyAttack", 4, 7, 30, true);
			entity.Path.Clear();
		}

		public override void Execute(Enemy enemy)
		{           
			// Size is checked first, so an outgrown fly dies even when Gork is within range.
			if (enemy.EffectiveSize < GameplayScreen.PlayerGork.EffectiveSize)
			{
				enemy.StateMachine.ChangeState(GenericHeadOffCameraAndDie.Instance);
				return;
			}

			if (!enemy.GorkInAttackRange(0))
			{
				enemy.StateMachine.ChangeState(FlyPursue.Instance);
				// No return follows this switch, so the turn below still runs on this call.
				enemy.SetAnimationTexture("Textures/Enemies/02-LabTable/Fly", 4, 7, 30, true);
			}
			Vector2 directionToGork = GameplayScreen.PlayerGork.Position - enemy.Position;
			// The fly turns a tenth of the remaining angle per call, so it eases toward Gork
			// instead of snapping.
			enemy.Rotation += 0.1f * Math.Math.AngleBetweenVectors(Math.Math.VectorFromAngle(enemy.Rotation), directionToGork);
		}

		public override void Exit(Enemy entity)
		{
		}

		public override bool OnMessage(Enemy entity, Telegram msg)
		{
			return false;
		}
	}
}

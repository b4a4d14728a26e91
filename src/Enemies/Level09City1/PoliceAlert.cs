/*
 * Alert state for the police enemy. On entry it plans a smoothed path to where Gork is at that
 * moment, leaves its route, stops flying and starts a siren. Each update it switches to shooting
 * once Gork is close, or to patrol once the path runs out. Exit stops the siren started in Enter.
 */
using System;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies.Level09City1
{
	public class PoliceAlert : State<Enemy>
	{
		private PoliceAlert()
		{
			if (_instance != null)
			{
				throw new Exception("Singleton already created.");
			}
			_instance = this;
		}

		private static PoliceAlert _instance;
		public static PoliceAlert Instance
		{
			get
			{
				if (_instance == null)
				{
					new PoliceAlert();
				}
				return _instance;
			}
		}

		public override string Name
		{
			get
			{
				return "Police Alert State";
			}
		}

		public override void Enter(Enemy enemy)
		{
			// The path targets Gork's position at entry only and is not replanned while Gork
			// moves.
			var path = PathManager.Path(enemy.Position, GameplayScreen.PlayerGork.Position, enemy.CollisionCircle.Radius, false);
			enemy.Path = PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);

			enemy.FollowingRoute = false;
			enemy.Flies = false;

			Microbes.AudioManager.PlaySoundEffectInstance(AudioManager.SoundEffectKeys.Siren1);
			enemy.IsAlerted = true;
		}

		public override void Execute(Enemy enemy)
		{
			// Comparing squares avoids a square root: half the squared vision radius means within
			// about 0.707 of the radius, so a radius of 400 triggers inside roughly 283.
			if (Vector2.DistanceSquared(GameplayScreen.PlayerGork.Position, enemy.Position) < enemy.VisionRadiusSquared/2)
			{
				// One last partial turn toward Gork happens before switching to shooting.
				enemy.Rotation += Math.Math.AngleBetweenVectors(Math.Math.VectorFromAngle(enemy.Rotation), (GameplayScreen.PlayerGork.Position - enemy.Position)) * 0.1f;
				enemy.Path.Clear();
				enemy.StateMachine.ChangeState(PoliceShoot.Instance);
				return;
			}
			if ((enemy.Path == null) || (enemy.Path.Count == 0))
			{
				enemy.StateMachine.ChangeState(PolicePatrol.Instance);
			}
		}

		public override void Exit(Enemy enemy)
		{
			Microbes.AudioManager.StopSoundEffectInstance(AudioManager.SoundEffectKeys.Siren1);
		}

		public override bool OnMessage(Enemy enemy, Telegram msg)
		{
			return false;
		}
	}
}

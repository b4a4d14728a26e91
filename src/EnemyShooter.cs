/*
 * Enemy that carries a set of weapons keyed by name. The constructor stores the weapons and passes
 * every other argument to Enemy. Each Update advances every weapon's status with the same time and
 * scale before the base enemy update runs.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
	public class EnemyShooter : Enemy
	{
		public EnemyShooter(string textureFilename, Vector2 position, int animationRows, int animationColumns, float rotation, float scale, int framesPerSecond,
			State<Enemy> startState, float visionRadius, float speed, List<Vector2> route, Dictionary<string, WeaponStatus> weapons,
			string following, EnemyType enemyType)
			: base(textureFilename, position, animationRows, animationColumns, rotation, scale, framesPerSecond, startState, visionRadius, speed, route,
			following, enemyType)
		{
			Weapons = weapons;
		}

		public Dictionary<string, WeaponStatus> Weapons { get; set; }

		public override void Update(TimeSpan updateTime, float gameTimeScale)
		{
			// A null Weapons is allowed and simply skips the weapon updates.
			if (null != Weapons)
			{
				foreach (var weapon in Weapons)
				{
					weapon.Value.Update(updateTime, gameTimeScale);
				}
			}
			base.Update(updateTime, gameTimeScale);
		}
	}
}

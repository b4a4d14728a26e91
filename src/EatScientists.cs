/*
 * Level goal that is met once the number of scientists left in the object manager falls to
 * ScientistsToEat or below. It points the player at the nearest remaining scientist and phrases
 * the goal as how many scientists still need to be eaten. Every answer is computed from live
 * object counts on each read, so Update has nothing to track.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
	public class EatScientists : LevelSuccessEvaluator
	{
		public EatScientists() : this(20f)
		{
		}

		public EatScientists(float scientistsToEat)
		{
			ScientistsToEat = scientistsToEat;
		}

		public float ScientistsToEat { get; set; }

		public override bool Success
		{
			get
			{
				List<IGameObject> scientists = Microbes.ObjectManager.FindObjects(ObjectType.Scientist);
				// ScientistsToEat is compared against scientists remaining, not against a count
				// eaten.
				return scientists.Count <= ScientistsToEat;
			}
		}

		public override Vector2? GoalPosition
		{
			get
			{
				if (Microbes.ObjectManager == null)
				{
					return null;
				}

				List<IGameObject> scientists = Microbes.ObjectManager.FindObjects(ObjectType.Scientist);
				if (scientists.Count <= 0)
				{
					return null;
				}

				return ClosestScientistPosition(scientists);
			}
		}

		public override void Update(GameTime gameTime)
		{
		}

		private static Vector2? ClosestScientistPosition(List<IGameObject> scientists)
		{
			if (scientists == null || scientists.Count == 0)
			{
				return null;
			}

			float shortestDistance = float.MaxValue;
			Vector2? closestScientistPosition = null;
			foreach (IGameObject scientist in scientists)
			{
				// Strict less-than below keeps the first scientist found when distances tie.
				float distance = (scientist.Position - GameplayScreen.PlayerGork.Position).Length();
				if (distance < shortestDistance)
				{
					shortestDistance = distance;
					closestScientistPosition = scientist.Position;
				}
			}
			return closestScientistPosition;
		}

		public override string GoalText
		{
			// With 25 scientists left and the default of 20, this reads "Eat 5 more scientists".
			get { return "Eat " + (Microbes.ObjectManager.FindObjects(ObjectType.Scientist).Count - ScientistsToEat) + " more scientists"; }
		}
	}
}

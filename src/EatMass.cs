/*
 * Counts a level as won once the mass eaten in the current level, read from StatisticsManager,
 * reaches MassToEat (100 unless given). It points the player at another microbe and reports how
 * much mass is still to eat.
 */
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
	public class EatMass : LevelSuccessEvaluator
	{
		public float MassToEat { get; set; }

		public EatMass()
			: this(100f)
		{
		}

		public EatMass(float massToEat)
		{
			MassToEat = massToEat;
		}

		public override bool Success
		{
			get { return MassToEat <= StatisticsManager.CurrentLevelStatistics.MassEaten; }
		}

		public override void Update(GameTime gameTime)
		{
		}

		/// <summary>
		/// Returns the first microbe found other than the player's, or null when there is none.
		/// </summary>
		public override Vector2? GoalPosition
		{
			get
			{
				var microbes = Microbes.ObjectManager.FindObjects(ObjectType.Microbe);
				foreach (var microbe in microbes)
				{
					if (microbe != GameplayScreen.PlayerGork)
					{
						return microbe.Position;
					}
				}
				return null;
			}
		}

		public override string GoalText
		{
			get { return "Eat " + (MassToEat - StatisticsManager.CurrentLevelStatistics.MassEaten).ToString("N2") + " more mass"; }
		}
	}
}

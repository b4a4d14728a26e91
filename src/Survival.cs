/*
 * Level goal won by outlasting a timer. Each Update subtracts elapsed game time from SurvivalTime,
 * which defaults to five minutes, and Success turns true once it reaches zero or below. It gives
 * no goal position.
 */
using System;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
	public class Survival : LevelSuccessEvaluator
	{
		public Survival()
			: this(TimeSpan.FromMinutes(5))
		{
		}

		public TimeSpan SurvivalTime { get; set; }

		public Survival(TimeSpan survivalTime)
		{
			SurvivalTime = survivalTime;
		}

		public override bool Success
		{
			get
			{
				return (SurvivalTime.TotalSeconds <= 0);
			}
		}

		public override void Update(GameTime gameTime)
		{
			// The timer keeps counting past zero, so SurvivalTime can go negative.
			SurvivalTime -= gameTime.ElapsedGameTime;
		}

		public override Vector2? GoalPosition
		{
			get { return null; }
		}

		public override string GoalText
		{
			get { return "Survive until time runs out"; }
		}
	}
}

using System;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
	/// <summary>
	/// A class that tests if the player has succeeded at a level yet.
    /// Levels usually derive from this class and create their own
    /// evaluation rules.
	/// </summary>
	public abstract class LevelSuccessEvaluator
	{
		/// <summary>
        /// True if the player has succeeded in the level.
		/// </summary>
        public abstract bool Success { get; }

		/// <summary>
		/// Check if success conditions are met.
		/// </summary>
        public abstract void Update(GameTime gameTime);

        /// <summary>
        /// The position of the level goal (if there is one).
        /// </summary>
        public abstract Vector2? GoalPosition { get; }

        /// <summary>
        /// A description of the level goal (usually used 
        /// for showing the goal position on the radar).
        /// </summary>
        public abstract String GoalText { get; }
	}
}

using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Class to manage statistics about users performance.
    /// </summary>
    public static class StatisticsManager
    {
        /// <summary>
        /// Class to store statistics about user's progress in a level.
        /// </summary>
        public static Statistics CurrentLevelStatistics { get; set; }

        /// <summary>
        /// Class to store statistics about user's progress for the whole game.
        /// This gets stored to the save file and used by the high scroes screen.
        /// </summary>
        public static Statistics TotalStatistics { get; set; }

        /// <summary>
        /// Initialize the CurrentLevelStatistics singleton.
        /// </summary>
        static StatisticsManager()
        {
            // Both start empty so the add methods never meet a null before a level or save is
            // loaded.
            CurrentLevelStatistics = new Statistics();
            TotalStatistics = new Statistics();
        }

        /// <summary>
        /// Reset the level statistics.
        /// </summary>
        public static void ResetLevelStats()
        {
            // Only the per-level record is replaced; TotalStatistics keeps building across levels.
            CurrentLevelStatistics = new Statistics();
        }

        /// <summary>
        /// Record the amount of mass that was eaten in a given frame.
        /// </summary>
        /// <param name="mass">The amount of mass absorbed since the previous call.</param>
        public static void AddMassEaten(float mass)
        {
            // Mass is divided by the player's current cell area, so the stat counts mass in
            // multiples of Gork's size at that moment; a zero-sized Gork would give infinity or
            // NaN.
            var relativeMass = mass / (GameplayScreen.PlayerGork.Size.X * GameplayScreen.PlayerGork.Size.Y);
            CurrentLevelStatistics.MassEaten += relativeMass;
            TotalStatistics.MassEaten += relativeMass;
        }

        /// <summary>
        /// Increment the spit shots counters.
        /// </summary>
        public static void Spit()
        {
            CurrentLevelStatistics.SpitsShots++;
            TotalStatistics.SpitsShots++;
        }

        /// <summary>
        /// Increment the spit hits counters.
        /// </summary>
        public static void SpitOnTarget()
        {
            CurrentLevelStatistics.SpitHits++;
            TotalStatistics.SpitHits++;
        }

        /// <summary>
        /// Increment the power ups colllected counters.
        /// </summary>
        public static void CollectPowerUp()
        {
            CurrentLevelStatistics.PowerUpsCollected++;
            TotalStatistics.PowerUpsCollected++;
        }

        /// <summary>
        /// Increment the scientists eaten counters.
        /// </summary>
        public static void EatScientist()
        {
            CurrentLevelStatistics.ScientistsEaten++;
            TotalStatistics.ScientistsEaten++;
        }

        /// <summary>
        /// Record the amount of mass that was damaged in a given frame.
        /// </summary>
        /// <param name="mass">The amount of mass damaged since the previous call.</param>
        public static void AddMassEatenByEnemies(float mass)
        {
            // Same size-relative scaling as AddMassEaten, so eaten and lost mass use the same
            // unit.
            var relativeMass = mass / (GameplayScreen.PlayerGork.Size.X * GameplayScreen.PlayerGork.Size.Y);
            CurrentLevelStatistics.MyMassEatenByEnemies += relativeMass;
            TotalStatistics.MyMassEatenByEnemies += relativeMass;
        }

        /// <summary>
        /// Increment the enemies destroyed counters.
        /// </summary>
        public static void AddEnemyDestroyed()
        {
            CurrentLevelStatistics.EnemiesDestroyed += 1;
            TotalStatistics.EnemiesDestroyed += 1;
        }

        /// <summary>
        /// Update the play time.
        /// </summary>
        /// <param name="gameTime">The current game time.</param>
        public static void Update(GameTime gameTime)
        {
            // Paused time is left out of both play-time totals.
            if (!GameplayScreen.IsPaused)
            {
                CurrentLevelStatistics.PlayTimeSeconds += gameTime.ElapsedGameTime.TotalSeconds;
                TotalStatistics.PlayTimeSeconds += gameTime.ElapsedGameTime.TotalSeconds;
            }
        }
    }
}

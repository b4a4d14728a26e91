/*
 * A level goal that is met once enough enemies are destroyed, read live from the current level
 * statistics. It has no goal position and nothing to update.
 */
using System;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
    public class KillThreshold : LevelSuccessEvaluator
    {

        /// <summary>
        /// Defaults to 100 kills.
        /// </summary>
        public KillThreshold()
            : this(100)
        {
        }

        public int EnemiesToKill { get; set; }
        
        public KillThreshold(int enemiesToKill)
            
        {
            EnemiesToKill = enemiesToKill;
        }

        public override bool Success
        {
            get 
            {
                return EnemiesToKill <= StatisticsManager.CurrentLevelStatistics.EnemiesDestroyed;
            }
        }


        public override void Update(GameTime gameTime)
        {
        }
        

        public override Vector2? GoalPosition
        {
            get 
            {
                return null;
            }
        }


        public override string GoalText
        {
            get
            {
                // With 100 to kill and 40 destroyed, this reads "Kill 60 more enemies".
                return "Kill " + (EnemiesToKill - StatisticsManager.CurrentLevelStatistics.EnemiesDestroyed) + " more enemies";
            }
        }
    }
}

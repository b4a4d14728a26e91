/*
 * Decides whether a level is won by comparing a power-up target against the count in the current
 * level's statistics. The goal position is found by asking the object manager for power-up objects
 * and picking the visible one nearest the player, and the goal text shows how many are left.
 * Update does nothing, so every answer is worked out fresh each time a property is read.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Selvavan.Microbes.Progression;
using System.Runtime.Serialization;

namespace Selvavan.Microbes
{
    public class CollectPowerUps : LevelSuccessEvaluator
    {
        /// <summary>
        /// The parameterless constructor chains to a target of 20 power-ups.
        /// </summary>
        public CollectPowerUps()
            : this(20)
        {
        }

        public CollectPowerUps(float powerUpsToCollect)
        {
            PowerUpsToCollect = powerUpsToCollect;
        }

        public float PowerUpsToCollect { get; set; }

        public override bool Success
        {
            get
            {
                // Met once the collected count reaches the target or goes past it: with a target
                // of 20, 19 collected gives false and 20 gives true.
                return PowerUpsToCollect <= StatisticsManager.CurrentLevelStatistics.PowerUpsCollected;
            }
        }

        public override Vector2? GoalPosition
        {
            get
            {
                // With no object manager yet there is nothing to search, so no goal position is
                // given.
                if (Microbes.ObjectManager == null)
                    return null;

                List<IGameObject> powerups = Microbes.ObjectManager.FindObjects(ObjectType.PowerUp);
                if (powerups.Count > 0)
                {
                    return ClosestPowerUpPosition(powerups);
                }
                else
                {
                    return null;
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Objects that are not PowerUp, and invisible power-ups, are skipped, so a non-empty list
        /// can still return null. Distance is measured from the player's position.
        /// </summary>
        private Vector2? ClosestPowerUpPosition(List<IGameObject> powerups)
        {
            if (powerups == null || powerups.Count == 0)
                return null;

            float closestDistance = float.MaxValue;
            Vector2? point = null;
            
            foreach (IGameObject gameObject in powerups)
            {
                PowerUp powerUp = gameObject as PowerUp;
                if (powerUp != null)
                {
                    // The plain distance; it is only compared against the others, so the nearest
                    // one wins.
                    float distance = (powerUp.Position - GameplayScreen.PlayerGork.Position).Length();
                    
                    if (powerUp.Visible && (distance < closestDistance))
                    {
                        closestDistance = distance;
                        point = powerUp.Position;
                    }
                }
            }

            return point;
        }

        public override string GoalText
        {
            get
            {
                // The remaining count is target minus collected: with a target of 20 and 5
                // collected, this reads "Collect 15 more powerups".
                return "Collect " + (PowerUpsToCollect - StatisticsManager.CurrentLevelStatistics.PowerUpsCollected) + " more powerups";
            }
        }
    }
}

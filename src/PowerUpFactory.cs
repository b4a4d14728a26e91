/*
 * Maps each power-up type to a new PowerUp with its texture path and sprite numbers, passing
 * position, name and respawn time through unchanged. Types without a case give null, so the result
 * has to be checked before use.
 */
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
    public class PowerUpFactory
    {
        /// <summary>
        /// Static, so no factory instance is needed.
        /// </summary>
        public static GameObject CreatePowerUp(Vector2 position, PowerUpType type, string name, int respawnTime)
        {
            switch (type)
            {
                case PowerUpType.SizePlus10Percent:
                    // Every type except EnemiesImmobile passes 3 and 7 here; EnemiesImmobile
                    // passes 1 and 1.
                    return new PowerUp(position, "Textures/PowerUps/SizePlus10Percent", type, 3, 7, name, respawnTime);
                case PowerUpType.SpeedPlus25Percent:
                    return new PowerUp(position, "Textures/PowerUps/SpeedPlus25Percent", type, 3, 7, name, respawnTime);
                case PowerUpType.SpitRangeIncreased25Percent:
                    return new PowerUp(position, "Textures/PowerUps/SpitRangeIncreased25Percent", type, 3, 7, name,
                                       respawnTime);
                case PowerUpType.SuperSized:
                    return new PowerUp(position, "Textures/PowerUps/SuperSized", type, 3, 7, name, respawnTime);
                // Both stealth levels share one texture, and only the type passed on tells them
                // apart.
                case PowerUpType.StealthPlus50Percent:
                case PowerUpType.Stealth100Percent:
                    return new PowerUp(position, "Textures/PowerUps/Stealth", type, 3, 7, name, respawnTime);
                case PowerUpType.EnemyAggressionReduced25Percent:
                    return new PowerUp(position, "Textures/PowerUps/EnemyAggressionReduced25Percent", type, 3, 7, name,
                                       respawnTime);
                case PowerUpType.EnemiesImmobile:
                    return new PowerUp(position, "Textures/PowerUps/EnemiesImmobile", type, 1, 1, name, respawnTime);
                case PowerUpType.EnemySpeedMinus25Percent:
                    return new PowerUp(position, "Textures/PowerUps/EnemySpeedMinus25Percent", type, 3, 7, name,
                                       respawnTime);
                case PowerUpType.Invincible:
                    return new PowerUp(position, "Textures/PowerUps/Invincible", type, 3, 7, name, respawnTime);
                case PowerUpType.SpitterMutationUnlocked:
                    return new PowerUp(position, "Textures/PowerUps/SpitterMutationUnlocked", type, 3, 7, name,
                                       respawnTime);
                // Unhandled types return null rather than throwing.
                default:
                    return null;
            }
        }
    }
}

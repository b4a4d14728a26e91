namespace Selvavan.Microbes
{
    /// <summary>
    /// Kinds of power-up. The real types occupy 0 to Count-1.
    /// </summary>
    public enum PowerUpType
    {
        SpeedPlus25Percent,
        SizePlus10Percent,
        SuperSized,
        SpitRangeIncreased25Percent,
        StealthPlus50Percent,
        Stealth100Percent,
        EnemyAggressionReduced25Percent,
        EnemiesImmobile,
        EnemySpeedMinus25Percent,
        Invincible,
        SpitterMutationUnlocked,
        /// <summary>
        /// This last one is just to help with random powerup generation.
        /// Count must stay last so that a random value in [0, Count) always picks a real power-up.
        /// </summary>
        Count
    }
}

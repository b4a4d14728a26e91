namespace Selvavan.Microbes 
{
    /// <summary>
    /// The tens digit matches the level number, and the units digit counts enemies within that
    /// level. Level 11 starts at 100, and level 12 uses 110.
    /// </summary>
    public enum EnemyType : int
    {
        L1Blobylizer = 10,
        L1Orbitus = 11,
        L1Sheer = 12,
        L1Rollover = 13,
        L1Shitel = 14,
        L1Dna = 15,

        L2Ant = 20,
        L2Cockroach = 21,
        L2Fly = 22,
        L2Spider = 23,
        L2PotatoBug = 24,

        L3Rat = 30,
        L3Mouse = 31,
        L3Spider = 32,
        L3Mantis = 33,

        L4FlyingCamera = 40,
        L4Robot = 41,
        L4Camera = 42,

        L6Chicken = 60,
        L6Pumpkin = 61,
        L6Tractor = 62,
        L6Goat = 63,
        L6Sheep = 64,

        L7Car = 70,

        /// <summary>
        /// This uses 80 even though it belongs to level 9, so the pattern breaks here.
        /// </summary>
        L9Civilian = 80,
        L9Police = 81,
        L9PoliceCar = 82,
        L9Scientist = 83,

        L11Jet = 100,
        L11Tank = 101,
        L11SoldierStationary = 102,
        L11SoldierRoaming = 103,

        L12Mech = 110,

        /// <summary>
        /// Route kinds LevelReader starts at a random node (SpotLight, Beam, Security) or walks
        /// from the first node (Hound). EnemyFactory builds none of them, so maps don't use them.
        /// </summary>
        SpotLight = 1,
        Beam = 2,
        Security = 3,
        Hound = 4
    }
}

/*
 * The values are distinct powers of two, so kinds can be combined: Enemy | Civilian is 136.
 */
using System;

namespace Selvavan.Microbes
{
    [FlagsAttribute]
    public enum ObjectType
    {
        Microbe = 1,
        Hazard = 2,
        PowerUp = 4,
        Enemy = 8,
        SecurityPersonnel = 16,
        GorkSpit = 32,
        Projectile = 64,
        Civilian = 128,
        Scientist = 256
    }
}

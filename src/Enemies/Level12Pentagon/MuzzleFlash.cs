/*
 * Sprite for the mech turret's firing effect, built on AnimatedSprite with a fixed texture and
 * fixed animation settings. Only position, rotation and scale vary per use, and its draw order is
 * set to 3.
 */
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level12Pentagon
{
    public class MuzzleFlash : AnimatedSprite
    {
        public MuzzleFlash(Vector2 position, float rotation, float scale) 
            : base(
            "Textures/Enemies/12-Pentagon/MechTurretEffect", 
            position, 
            3,
            5,
            rotation, 
            scale, 
            30, 
            false, 
            true)
        {
            this.DrawOrder = 3;
        }
    }
}

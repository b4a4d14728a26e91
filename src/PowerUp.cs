using System;
using Selvavan.Math;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Class to encapsulate the PowerUp game object.
    /// </summary>
    public class PowerUp : AnimatedSprite
    {
        /// <summary>
        /// Initializes a new instance of the PowerUp class.
        /// </summary>
        /// <param name="position">The power up's position.</param>
        /// <param name="texture">The power up's texture.</param>
        /// <param name="type">The type of power up this object will be.</param>
        /// <param name="rows">The number of rows in the power up's texture.</param>
        /// <param name="columns">The number of columns in the power up's texure.</param>
        /// <param name="name">The power up's name.</param>
        /// <param name="respawnTime">The amount of time until the power up comes back. (0 = never).</param>
        public PowerUp(Microsoft.Xna.Framework.Vector2 position, string texture, PowerUpType type, int rows, int columns, string name, int respawnTime)
            : base(texture, position, rows, columns, 0, 1, 30)
        {
            // The collision radius is a quarter of the shorter cell side, so it is smaller than
            // the sprite.
            this.CollisionCircle = new Circle(position, System.Math.Min(this.CellHeight, this.CellWidth) / 4);
            this.PowerUpType = type;
            this.ObjectType = ObjectType.PowerUp;
            this.Name = name;
            this.DrawOrder = 1;
            this.RespawnTime = respawnTime;
        }

        /// <summary>
        /// Gets or sets the amount of time until the power up can spawn.
        /// </summary>
        public int RespawnTime { get; set; }

        /// <summary>
        /// Gets or sets the amount of time until the power up comes back again.
        /// </summary>
        public float TimeToRespawn { get; set; }

        /// <summary>
        /// Gets the circle around the power up that can be collided with.
        /// </summary>
        public Circle CollisionCircle { get; private set; }

        /// <summary>
        /// Gets the type of power up this object is tagged as.
        /// </summary>
        public PowerUpType PowerUpType { get; private set; }

        /// <summary>
        /// Make the power up ready to respawn.
        /// </summary>
        public void PrepareToRespawn()
        {
            if (this.Visible)
            {
                this.Visible = false;
                // With RespawnTime 0 the timer is not set, so Update never shows the power up
                // again.
                if (this.RespawnTime > 0)
                {
                    this.TimeToRespawn = this.RespawnTime;
                }
            }
        }

        /// <summary>
        /// Update the power up.
        /// </summary>
        /// <param name="updateTime">The time that has passed since the prevous update.</param>
        /// <param name="gameTimeScale">The relative rate of time between this and the previous frame.</param>
        public override void Update(TimeSpan updateTime, float gameTimeScale)
        {
            // The countdown is scaled by gameTimeScale, so slowed game time delays the respawn.
            if (!this.Visible && this.TimeToRespawn > 0)
            {
                this.TimeToRespawn -= (float)updateTime.TotalSeconds * gameTimeScale;
                if (this.TimeToRespawn <= 0)
                {
                    this.Visible = true;
                    // The timer is clamped to 0 so the next PrepareToRespawn starts from a known
                    // value.
                    this.TimeToRespawn = 0;
                }
            }
        }
    }
}

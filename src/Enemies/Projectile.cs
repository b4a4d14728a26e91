using System;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies
{
    /// <summary>
    /// A kind of bullet for the Petri Dish level.
    /// </summary>
    public class Projectile : AnimatedSprite
    {
        /// <summary>
        /// The direction that the projectile will be moving in for the rest of its life.
        /// </summary>
        private readonly Vector2 _direction;

        /// <summary>
        /// The angular velocity of the projectile.
        /// </summary>
        private readonly float _angularMotion;

        /// <summary>
        /// The collision circle used to keep track of collisions.
        /// </summary>
        private readonly Circle _boundingCircle;

        /// <summary>
        /// True once the projectile has exploded.
        /// </summary>
        private bool _exploded;

        /// <summary>
        /// The amount of time until this projectile will explode.
        /// </summary>
        private float _timeToLive;

        /// <summary>
        /// Initializes a new instance of the Projectile class.
        /// </summary>
        /// <param name="position">The projectile's position.</param>
        /// <param name="rotation">The projectile's rotation.</param>
        /// <param name="scale">The projectile's scale.</param>
        /// <param name="speed">The projectile's speed.</param>
        public Projectile(Vector2 position, float rotation, float scale, float speed)
            : base("Textures/Enemies/01-Petri/Shitels", position, 6, 4, rotation, scale, 30)
        {
            this._boundingCircle = new Circle(position, scale * 16);
            // The spin is a random amount between -0.05 and 0.05 radians, added every update.
            this._angularMotion = (float)(Microbes.Random.NextDouble() - 0.5) / 10;
            // Speed is added to the position once per update, not per second, so travel depends on
            // the frame rate.
            this._direction = new Vector2((float)System.Math.Cos(this.Rotation), (float)System.Math.Sin(this.Rotation)) * speed;
            // The projectile lives from 0.75 to 1.25 seconds before it explodes.
            this._timeToLive = 0.75f + ((float)Microbes.Random.NextDouble() / 2);

            this.DrawOrder = 2;
        }

        /// <summary>
        /// Execute a segement of game logic.
        /// </summary>
        /// <param name="updateTime">The current game time.</param>
        /// <param name="gameTimeScale">The scale of the game's speed.</param>
        public override void Update(TimeSpan updateTime, float gameTimeScale)
        {
            // Explode at the end of the projectile's life.
            if (this._timeToLive < 0)
            {
                if (!this._exploded)
                {
                    // Generar explosion.
                    this.SetAnimationTexture("Textures/Enemies/Explosion", 4, 5, 30, true, false, true);
                    // The explosion is non-looping and marked to die at the end, so it removes
                    // itself when the animation finishes.
                    this._exploded = true;
                }
                else
                {
                    // Estirar explosion con el tiempo.
                    this.Scale *= 1.025f;
                    // The explosion grows by 2.5% per update, and the hit circle grows with it.
                    this._boundingCircle.Radius = this.Scale * 16f;
                }
            }
            else
            {
                // Mover el projectile.
                this._timeToLive -= (float)updateTime.TotalSeconds;
                this.Position += this._direction;
                this._boundingCircle.Position = this.Position;

                this.Rotation += this._angularMotion;
            }

            if (!GameplayScreen.PlayerGork.InvinciblePowerUpActive)
            {
                // The explosion can still hurt Gork, since this check runs during flight and after
                // the blast. The band is at most the player's radius wide: a blast that covers the
                // player costs the whole disc.
                float overlap = MathHelper.Min(GameplayScreen.PlayerGork.CollisionCircle.Overlap(this._boundingCircle), GameplayScreen.PlayerGork.CollisionCircle.Radius);
                if (overlap > 0)
                {
                    // Reaccionar por dano.
                    GameplayScreen.PlayerGork.StateMachine.ChangeState(MicrobeInjuredState.Instance);

                    // Calcular area danado.
                    float exposedArea = MathHelper.Pi * GameplayScreen.PlayerGork.CollisionCircle.RadiusSquared - MathHelper.Pi * (GameplayScreen.PlayerGork.CollisionCircle.Radius - overlap) * (GameplayScreen.PlayerGork.CollisionCircle.Radius - overlap);

                    // The damage is the area of the ring cut off by the overlap, times (4 +
                    // Difficulty); for example, a ring of 10 at difficulty 1 costs 50.
                    float daño = exposedArea * (4 + Microbes.Options.Difficulty);

                    GameplayScreen.PlayerGork.AddArea(-daño);
                    StatisticsManager.AddMassEatenByEnemies(daño);

                    // Terminar animacion.
                    this.MarkedForDeath = true;

                    // Dar vibracion (Xbox).
                    VibrationManager.SetBothVibrations(0.25f);
                }
            }

            base.Update(updateTime, gameTimeScale);
        }
    }
}

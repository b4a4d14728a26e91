using System;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies
{
    /// <summary>
    /// Don't mention the death star plans :D
    /// </summary>
    public class Bullet : StaticSprite, IHaveCollisionCircle
    {

        /// <summary>
        /// Another circle used to check collision with gork and walls and barriers.
        /// </summary>
        public Circle CollisionCircle
        {
            get
            {
                // Synced on every read, so the circle always sits at the bullet's current
                // position.
                _collisionCircle.Position = Position;
                return _collisionCircle;
            }
            private set
            {
                _collisionCircle = value;
            }
        }


        /// <summary>
        /// Bullets have no area, so this does nothing.
        /// </summary>
        public void AddArea(float area)
        {
        }


        #region Constructor

        /// <summary>
        /// Creates a bullet, which follows a straight path for a given lenght of time. 
        /// Position of bullet is the barrel position of the launcher, rotation is the 
        /// current rotation of the launcher and scale is the scale of the launcher.
        /// </summary>
        public Bullet(Vector2 position, float rotation, float scale, float speed, bool dieOnBarrierCollision, float timeToLive)
            : base(@"Textures/Enemies/bullet", position, rotation, scale, true)
        {
            // The collision radius scales with the launcher: scale 1 gives 4.
            CollisionCircle = new Circle(position, scale*4);
            // calculate initial direction and speed of bullet
            _direction = new Vector2((float)System.Math.Cos(rotation), (float)System.Math.Sin(rotation)) * scale * speed;
            DrawOrder = 3;

            _dieOnBarrierCollision = dieOnBarrierCollision;
            _timeToLive = timeToLive;
        }


        #endregion

        #region Overrides

        public override void Update(TimeSpan updateTime, float gameTimeScale)
        {
            Position += _direction;
            // Lifetime counts down in seconds, unlike the movement above.
            _timeToLive -= (float)updateTime.TotalSeconds;
            // check collision with level boundaries and with forcefields
            if ((_timeToLive <= 0)
                || (Position.X < 0 || Position.Y < 0 || Position.X > GameplayScreen.LevelExtents.X || Position.Y > GameplayScreen.LevelExtents.Y)
                || (_dieOnBarrierCollision && Microbes.BarrierManager.Collide(this)))
            {
                MarkedForDeath = true;
                return;
            }
            // check collision with gork
            if (GameplayScreen.PlayerGork.CollisionCircle.Overlaps(CollisionCircle))
            {
                if (!GameplayScreen.PlayerGork.InvinciblePowerUpActive)
                {
                    GameplayScreen.PlayerGork.StateMachine.ChangeState(MicrobeInjuredState.Instance);
                    // Mass lost grows with difficulty and scale: Difficulty 1 at scale 1 removes
                    // 200.
                    var areaLost = ((100 + (100 * Microbes.Options.Difficulty)) * Scale);
                    GameplayScreen.PlayerGork.AddArea(-areaLost);
                    StatisticsManager.AddMassEatenByEnemies(areaLost); // remove < 0 dependence on mass eaten by enemies
                    VibrationManager.SetBothVibrations(0.25f);
                }
                // The bullet is consumed on contact even when invincibility blocks the damage.
                MarkedForDeath = true;
                return;
            }

            base.Update(updateTime, gameTimeScale);
        }


        #endregion

        #region Data

        /// <summary>
        /// Circle for collision handling.
        /// </summary>
        private Circle _collisionCircle;
        private readonly bool _dieOnBarrierCollision;
        private float _timeToLive;
        private readonly Vector2 _direction;
        #endregion
    }
}

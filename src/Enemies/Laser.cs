/*
 * A straight-flying laser shot that lives two to four seconds and moves ten units per unit of
 * scale on each update along its facing. It is removed on its first contact with the player. It
 * provides a collision circle through IHaveCollisionCircle, and its area methods are empty, so
 * nothing can grow or shrink it.
 */
using System;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies
{
    public class Laser : StaticSprite, IHaveCollisionCircle
    {
        private readonly Vector2 _direction;
        private float _timeToLive;
        /// <summary>
        /// Its position is refreshed from Position on each read of CollisionCircle, so movement
        /// never has to update it.
        /// </summary>
        private Circle _collisionCircle;

        public Laser(Vector2 position, float rotation, float scale)
            : base("Textures/Enemies/laser", position, rotation, scale, true)
        {
            CollisionCircle = new Circle(position, scale*4);
            _direction = new Vector2((float) System.Math.Cos(Rotation), (float) System.Math.Sin(Rotation));
            _timeToLive = 2 + 2*(float) Microbes.Random.NextDouble();
            DrawOrder = 2;
        }

        public Circle CollisionCircle
        {
            get
            {
                _collisionCircle.Position = Position;
                return _collisionCircle;
            }
            private set { _collisionCircle = value; }
        }

        public void AddArea(float area)
        {}

        public void SubtractArea(float area)
        {}

        public override void Update(TimeSpan updateTime, float gameTimeScale)
        {
            if (_timeToLive < 0)
            {
                    MarkedForDeath = true;
            }
            else
            {
                if (GameplayScreen.PlayerGork.CollisionCircle.Overlaps(CollisionCircle))
                {
                    if (!GameplayScreen.PlayerGork.InvinciblePowerUpActive)
                    {
                        GameplayScreen.PlayerGork.StateMachine.ChangeState(MicrobeInjuredState.Instance);
                        // Damage scales with difficulty and with the laser's size: scale 1 at
                        // difficulty 1 removes 600 area.
                        var amountToDamage = (400 + 200*Microbes.Options.Difficulty)*Scale;
                        GameplayScreen.PlayerGork.AddArea(-amountToDamage);
                        StatisticsManager.AddMassEatenByEnemies(amountToDamage);
                        VibrationManager.SetBothVibrations(0.25f);
                    }
                    // The laser is removed on any hit, even while the player is invincible, and
                    // returns before base.Update.
                    MarkedForDeath = true;
                    return;
                }
                else
                {
                    _timeToLive -= (float) updateTime.TotalSeconds;
                    Position += _direction * Scale * 10;
                }
            }

            base.Update(updateTime, gameTimeScale);
        }
    }
}

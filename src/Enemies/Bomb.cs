/*
 * A bomb that drifts in a straight line while spinning, then becomes a growing explosion that
 * drains the player's area on every update it overlaps them. The constructor fixes the per-update
 * velocity, spin and random fuse. Update burns the fuse by elapsed seconds and swaps to the
 * explosion animation once. After that it grows the sprite and its bounding circle together, and
 * damage depends on how much of the player's disc the blast covers.
 */
using System;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies
{
    public class Bomb : AnimatedSprite
    {
        /// <summary>
        /// Per-update displacement, already multiplied by speed; it is added once per Update
        /// whatever the elapsed time.
        /// </summary>
        private readonly Vector2 _direction;
        private readonly float _angularMotion;
        private readonly Circle _boundingCircle;
        private bool _exploded;
        private float _timeToLive;

        public Bomb(Vector2 position, float rotation, float scale, int bombType, float speed)
            : base("Textures/Enemies/bomb" + bombType, position, 1, 1, rotation, scale, 30, true, false)
        {
            _boundingCircle = new Circle(position, scale*16);
            // Spin in radians per update, random between -0.05 and 0.05.
            _angularMotion = ((float)Microbes.Random.NextDouble()-0.5f)*0.1f;
            _direction = new Vector2((float)System.Math.Cos(Rotation), (float)System.Math.Sin(Rotation))*speed;
            // Fuse in seconds: a random 2 to 4 divided by bombType, so type 2 lasts 1 to 2
            // seconds.
            _timeToLive = (2 + 2*(float) Microbes.Random.NextDouble())/bombType;
            DrawOrder = 2;
        }

        public override void Update(TimeSpan updateTime, float gameTimeScale)
        {
            if (_timeToLive < 0)
            {
                // The first update after the fuse runs out only swaps the texture and returns,
                // skipping base.Update. From then on the explosion no longer moves.
                if (!_exploded)
                {
                    SetAnimationTexture("Textures/Enemies/Explosion", 4, 5, 30, true, false, true);
                    _exploded = true;
                    return;
                }
                else
                {
                    // Growth compounds: after 40 updates the scale is about 2.69 times its value
                    // at detonation.
                    Scale *= 1.025f;
                    _boundingCircle.Radius = Scale*16;
                    if (!GameplayScreen.PlayerGork.InvinciblePowerUpActive)
                    {
                        // The band is at most the player's radius wide: a blast that covers the
                        // player costs the whole disc.
                        var overlap = MathHelper.Min(GameplayScreen.PlayerGork.CollisionCircle.Overlap(_boundingCircle), GameplayScreen.PlayerGork.CollisionCircle.Radius);
                        if (overlap > 0)
                        {
                            GameplayScreen.PlayerGork.StateMachine.ChangeState(MicrobeInjuredState.Instance);
                            var exposedArea = MathHelper.Pi*GameplayScreen.PlayerGork.CollisionCircle.RadiusSquared -
                                              MathHelper.Pi*
                                              (GameplayScreen.PlayerGork.CollisionCircle.Radius - overlap)*
                                              (GameplayScreen.PlayerGork.CollisionCircle.Radius - overlap);
                            // Difficulty 2 gives exposedArea/10 plus 2 times exposedArea/20, twice
                            // the damage at difficulty 0.
                            var amountToDamage = exposedArea/10 + (exposedArea/20)*Microbes.Options.Difficulty;
                            GameplayScreen.PlayerGork.AddArea(-amountToDamage);
                            StatisticsManager.AddMassEatenByEnemies(amountToDamage);
                            VibrationManager.SetBothVibrations(0.25f);
                        }
                    }
                }
            }
            else
            {
                _timeToLive -= (float)updateTime.TotalSeconds;
                Position += _direction;
                _boundingCircle.Position = Position;
                    Rotation += _angularMotion;
            }

            base.Update(updateTime, gameTimeScale);
        }
    }
}

/*
 * Idle and aiming behaviour for the tank. On entry it starts the tank sound instance and the tank
 * texture. Each update it turns a tenth of the way toward the player, and on a random roll it
 * checks whether to fire. The sound instance is stopped in Exit, which also covers the switch to
 * TankShoot.
 */
using System;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies.Level11Park
{
    public class Tank : State<Enemy>
    {
        #region Singleton Template
        private Tank()
        {
            if (_instance != null)
                throw new Exception("Singleton already created.");

            _instance = this;
        }

        static Tank _instance;
        public static Tank Instance
        {
            get
            {
                if (_instance == null)
                    new Tank();

                return _instance;
            }
        }
        #endregion

        public override string Name
        {
            get
            {
                return "Tank State";
            }
        }

        public override void Enter(Enemy enemy)
        {
            Microbes.AudioManager.PlaySoundEffectInstance(AudioManager.SoundEffectKeys.Tank);
            enemy.SetAnimationTexture("Textures/Enemies/11-Park/Tank", 1, 1, 30, true, true, false);
        }

        public override void Execute(Enemy enemy)
        {
            // Turning is proportional: adding 0.1 of the remaining angle each update shrinks the
            // gap geometrically. A 90-degree gap becomes 81 degrees after one update, so the tank
            // eases toward the player rather than snapping.
            enemy.Rotation += Selvavan.Math.Math.AngleBetweenVectors(Selvavan.Math.Math.VectorFromAngle(enemy.Rotation), GameplayScreen.PlayerGork.Position - enemy.Position) * .1f;

            // AggressionFactor is the per-update chance of evaluating a shot. On a failed roll,
            // IsAlerted keeps whatever value it already had.
            if (Microbes.Random.NextDouble() <= enemy.AggressionFactor)
            {
                // 250000 is a squared distance, so the player must be within 500 units.
                if (Vector2.DistanceSquared(GameplayScreen.PlayerGork.Position, enemy.Position) < 250000f)
                {
                    enemy.IsAlerted = true;

                    // The alerted flag set just above survives only when the player is also inside
                    // the view cone and the state changes to TankShoot. Otherwise it is reset to
                    // false below in the same update.
                    if (Selvavan.Math.Math.InView(enemy.Position, enemy.Rotation, enemy.ViewAngle, enemy.VisionRadius, GameplayScreen.PlayerGork.Position, GameplayScreen.PlayerGork.Radius))
                    {
                        enemy.StateMachine.ChangeState(TankShoot.Instance);
                        return;
                    }
                }

                enemy.IsAlerted = false;
            }

        }

        public override void Exit(Enemy enemy)
        {
            Microbes.AudioManager.StopSoundEffectInstance(AudioManager.SoundEffectKeys.Tank);
        }

        public override bool OnMessage(Enemy gameObject, Telegram msg)
        {
            return false;
        }
    }
}

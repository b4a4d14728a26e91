/*
 * Explosion state for the pumpkin enemy: it damages the player and then hides the pumpkin until a
 * timed respawn. Enter starts the explosion animation and sound and subscribes to the animation's
 * end. Until then, every Execute tick takes area from the player unless they are invincible. When
 * the animation ends, the pumpkin is moved to a fixed far point and recorded with a respawn time.
 * Later ticks wait for that time, then drop the record, return the pumpkin to its home position
 * and switch it to the Pumpkin state.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level06Farm
{
    public class PumpkinExplode : State<Enemy>
    {
        private static PumpkinExplode _instance;

        private PumpkinExplode()
        {
            if (_instance != null)
                throw new Exception("Singleton already created.");

            _instance = this;
        }

        public static PumpkinExplode Instance
        {
            get
            {
                if (_instance == null)
                {
                    new PumpkinExplode();
                }

                return _instance;
            }
        }

        public override string Name
        {
            get { return "PumpkinExplode State"; }
        }

        /// <summary>
        /// Parallel lists: entry i of _respawnTimes is the respawn time for entry i of
        /// _respawnList, so both are always added to and removed from together. Being static, they
        /// are shared by every pumpkin.
        /// </summary>
        private static List<Enemy> _respawnList = new List<Enemy>();
        private static List<float> _respawnTimes = new List<float>(); 

        public override void Enter(Enemy enemy)
        {
            enemy.SetAnimationTexture("Textures/Enemies/06-Farm/PumpkinExplode", 3, 5,
              30, true, false, false);

            // The handler gets this enemy as sender; Exit removes it again, so re-entering the
            // state does not subscribe twice.
            enemy.AnimationEndedEvent += AnimationEnded;

            Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.PumpkinFart);
        }

        public override void Execute(Enemy enemy)
        {
            int index = _respawnList.IndexOf(enemy);

            // An enemy not yet in the respawn list is still playing its explosion, and damage is
            // applied on every such tick rather than once.
            if (index == -1)
            {
                if (!GameplayScreen.PlayerGork.InvinciblePowerUpActive)
                {
                    Microbes.AudioManager.PlaySoundEffectInstance(AudioManager.SoundEffectKeys.GorkHurt);
                    GameplayScreen.PlayerGork.StateMachine.ChangeState(MicrobeInjuredState.Instance);
                    // Loss grows with difficulty and size: difficulty 2 at scale 1.5 gives (50 +
                    // 2*50) * 1.5 = 225 area.
                    float areaLost = (50 + Microbes.Options.Difficulty*50)* enemy.Scale;
                    GameplayScreen.PlayerGork.AddArea(-areaLost);
                    StatisticsManager.AddMassEatenByEnemies(areaLost);
                }
            }
            else if (_respawnTimes[index] <= Time.TimeNow)
            {
                _respawnList.RemoveAt(index);
                _respawnTimes.RemoveAt(index);
                enemy.Position = enemy.HomePosition;
                enemy.StateMachine.ChangeState(Pumpkin.Instance);
            }
        }

        public override void Exit(Enemy enemy)
        {
            enemy.AnimationEndedEvent -= AnimationEnded;
        }

        private void AnimationEnded(object sender, EventArgs arguments)
        {
            Enemy enemy = sender as Enemy;

            if (enemy != null)
            {
                enemy.Position = new Vector2(-1000, 1000);
                _respawnList.Add(enemy);
                // Next(20, 41) gives a whole number from 20 to 40 inclusive, added to the current
                // time.
                _respawnTimes.Add((Time.TimeNow + Microbes.Random.Next(20, 41)));
            }
        }

        public override bool OnMessage(Enemy enemy, Telegram msg)
        {
            return false;
        }
    }
}

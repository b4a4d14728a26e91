/*
 * Flee state for a sheep, kept as one shared instance. Entering plays the sheep sound. Each
 * Execute drops the old path, then either returns to SheepWander once the player is out of vision
 * or sets one waypoint 100 units straight away from the player.
 */
using Microsoft.Xna.Framework;
using Selvavan.Microbes.Enemies;

namespace Selvavan.Microbes.Enemies.Level06Farm
{
    public class SheepFlee : State<Enemy>
    {
        private static SheepFlee _instance;


        private SheepFlee()
        {
            if (_instance != null)
            {
                throw new System.Exception("Singleton already created.");
            }

            _instance = this;
        }


        public static SheepFlee Instance
        {
            get
            {
                if (_instance == null)
                {
                    // This uses lazy evaluation, creating the instance
                    // only when needed.
                    new SheepFlee();
                }

                return _instance;
            }
        }


        public override string Name
        {
            get
            {
                return "SheepFlee State";
            }
        }


        public override void Enter(Enemy entity)
        {
            entity.IsAlerted = false;
            Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.Sheep);
        }


        public override void Execute(Enemy enemy)
        {
            // Cleared every tick so the single waypoint follows the player's latest position.
            enemy.Path.Clear();

            if (!enemy.GorkInVisionRadius)
            {
                enemy.StateMachine.ChangeState(SheepWander.Instance);
            }
            else
            {
                var delta = enemy.Position - GameplayScreen.PlayerGork.Position;
                delta.Normalize();

                // Example: with the sheep at (100, 100) and the player at (100, 50), the unit
                // direction is (0, 1) and the waypoint is (100, 200).
                enemy.Path.Enqueue(enemy.Position + (delta * 100f));
            }
        }


        public override void Exit(Enemy enemy)
        {
        }


        public override bool OnMessage(Enemy enemy, Telegram message)
        {
            return false;
        }
    }
}

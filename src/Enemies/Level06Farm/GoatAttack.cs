using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level06Farm
{
    public class GoatAttack : State<Enemy>
    {
        #region Singleton Implementation
        static GoatAttack _instance;

        /// <summary>
        /// GoatAttack constructor.
        /// </summary>
        GoatAttack() { if (_instance != null) throw new System.Exception("Singleton already created."); _instance = this; }

        /// <summary>
        /// Gets the GoatAttack State singleton instance.
        /// </summary>
        public static GoatAttack Instance { get { if (_instance == null) new GoatAttack(); return _instance; } }
        #endregion

        public override string Name { get { return "GoatAttack State"; } }

        /// <summary>
        /// Performs any logic necessary upon entering a state.
        /// </summary>
        /// <param name="enemy">The enemy that the state is assigned to.</param>
        public override void Enter(Enemy enemy)
        {
            // Attacking marks the goat as alerted. GoatWander clears this again.
            enemy.IsAlerted = true;
            enemy.SetAnimationTexture(@"Textures/Enemies/06-Farm/GoatAttack", 4, 4, 8, true);
            // Clearing the path stops movement while attacking, and GoatWander plans a new path
            // once it sees it empty. Path must not be null here.
            enemy.Path.Clear();

            Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.Goat);
        }

        /// <summary>
        /// Performs logic for the Execute state.
        /// </summary>
        /// <param name="enemy">The enemy that the state is assigned to.</param>
        public override void Execute(Enemy enemy)
        {
            // The goat switches back to pursuit and its normal texture as soon as the player is
            // out of attack range.
            if (!enemy.GorkInAttackRange(0f))
            {
                enemy.StateMachine.ChangeState(GoatPursue.Instance);
                enemy.SetAnimationTexture(@"Textures/Enemies/06-Farm/Goat", 4, 4, 8, true);
            }

            Vector2 dirVec = GameplayScreen.PlayerGork.Position - enemy.Position;
            // The goat turns 10% of the remaining angle each frame, so it eases toward the player:
            // 90 degrees off gives a 9 degree turn this frame.
            enemy.Rotation += 0.1f *
                Selvavan.Math.Math.AngleBetweenVectors(Selvavan.Math.Math.VectorFromAngle(enemy.Rotation), dirVec);
        }

        /// <summary>
        /// Performs any final actions before exiting a state.
        /// </summary>
        /// <param name="enemy">The enemy that the state is assigned to.</param>
        public override void Exit(Enemy enemy)
        {
        }

        /// <summary>
        /// Handles recieving of a telegram.
        /// </summary>
        /// <param name="enemy">The enemy that the state is assigned to.</param>
        /// <param name="message">The telegram itself.</param>
        /// <returns>True if the telegram has been handled.</returns>
        public override bool OnMessage(Enemy enemy, Telegram message)
        {
            return false;
        }
    }
}

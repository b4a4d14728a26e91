using System;

namespace Selvavan.Microbes.Enemies.Level12Pentagon
{
    public class MechSecretShoot : State<Enemy>
    {
        #region Singleton Implementation
        /// <summary>
        /// One shared instance serves every enemy, so no per-enemy data can be kept in fields.
        /// </summary>
        static MechSecretShoot _instance;

        /// <summary>
        /// MechSecretShoot constructor.
        /// </summary>
        MechSecretShoot() { if (_instance != null) throw new Exception("Singleton already created."); _instance = this; }

        /// <summary>
        /// Gets the MechSecretShoot State singleton instance.
        /// </summary>
        public static MechSecretShoot Instance { get { if (_instance == null) new MechSecretShoot(); return _instance; } }
        #endregion

        public override string Name { get { return "Mech Secret Shoot State"; } }

        /// <summary>
        /// Performs any logic necessary upon entering a state.
        /// </summary>
        /// <param name="enemy">The enemy that the state is assigned to.</param>
        public override void Enter(Enemy enemy)
        {
            // Entering the state fires exactly one bomb, at a quarter of the enemy's scale, along
            // with its sound.
            enemy.SetAnimationTexture(@"Textures/Enemies/12-Pentagon/MechSecretShoot", 3, 4, 30, true, false, false);

            Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.Bomb);
            Microbes.ObjectManager.AddObject(new Bomb(enemy.Position, enemy.Rotation, enemy.Scale / 4, 2, 3));
            // The handler is shared by every enemy using this state. The sender tells them apart,
            // and Exit unsubscribes so a later animation end does not trigger this transition
            // again.
            enemy.AnimationEndedEvent += AnimationEnded;
        }

        private void AnimationEnded(object sender, EventArgs e)
        {
            // Senders that are not an Enemy are ignored.
            Enemy enemy = sender as Enemy;
            if (enemy != null)
                enemy.StateMachine.ChangeState(MechSecretPutAway.Instance);
        }

        /// <summary>
        /// Performs logic for the Execute state.
        /// </summary>
        /// <param name="enemy">The enemy that the state is assigned to.</param>
        public override void Execute(Enemy enemy)
        {
            
        }

        /// <summary>
        /// Performs any final actions before exiting a state.
        /// </summary>
        /// <param name="enemy">The enemy that the state is assigned to.</param>
        public override void Exit(Enemy enemy)
        {
            // This must mirror the subscription in Enter, or each re-entry would add another
            // handler.
            enemy.AnimationEndedEvent -= AnimationEnded;
        }

        /// <summary>
        /// Handles recieving of a telegram.
        /// </summary>
        /// <param name="enemy">The enemy that the state is assigned to.</param>
        /// <param name="msg">The telegram itself.</param>
        /// <returns>True if the telegram has been handled.</returns>
        public override bool OnMessage(Enemy enemy, Telegram msg)
        {
            return false;
        }
    }
}

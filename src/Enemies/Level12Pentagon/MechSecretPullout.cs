using Microsoft.Xna.Framework;
using System;

namespace Selvavan.Microbes.Enemies.Level12Pentagon
{
    /// <summary>
    /// Used by the Mech to pullout his Secret
    /// </summary>
    public class MechSecretPullout : State<Enemy>
    {
        /// <summary>
        /// One state object is shared by every Mech. Data for each enemy lives on the Enemy, not
        /// here.
        /// </summary>
        private static MechSecretPullout _instance;

        private MechSecretPullout()
        {
            // A second construction throws; use Instance.
            if (_instance != null)
                throw (new Exception("Singleton already created."));

            _instance = this;
        }

        /// <summary>
        /// Instance of the singleton class, which can be used to
        /// call public methods without instantiating an object.
        /// If the instance does not exist, it is created with this
        /// call.
        /// </summary>
        public static MechSecretPullout Instance
        {
            get
            {
                if (_instance == null)
                    new MechSecretPullout();

                return _instance;
            }
        }

        public override string Name
        {
            get { return "Mech Secret Pull Out State"; }
        }

        /// <summary>
        /// Called when a microbe first enters the MechSecretPullout state
        /// </summary>
        public override void Enter(Enemy enemy)
        {
            // change to the pullout animation
            enemy.SetAnimationTexture("Textures/Enemies/12-Pentagon/MechSecretPullout", 5, 6, 30, true, false, false);
            // Paired with the removal in Exit. Delegates for the same method and target compare
            // equal, so the new delegate there removes this one.
            enemy.AnimationEndedEvent += new EventHandler(AnimationEnded);
        }

        private void AnimationEnded(Object sender, EventArgs e)
        {
            // Only an Enemy sender changes state; any other sender is ignored.
            if (sender is Enemy)
            {
                Enemy enemy = sender as Enemy;

                // When the pullout animation finishes, the Mech moves on to shooting.
                enemy.StateMachine.ChangeState(MechSecretShoot.Instance);
            }
        }

        /// <summary>
        /// Called every frame
        /// </summary>
        public override void Execute(Enemy enemy)
        {
        }

        /// <summary>
        /// Called when a microbe first exits the MechSecretPullout state
        /// </summary>
        public override void Exit(Enemy enemy)
        {
            enemy.AnimationEndedEvent -= new EventHandler(AnimationEnded);
        }

        /// <summary>
        /// Called when the microbe receives a message
        /// </summary>
        public override bool OnMessage(Enemy enemy, Telegram msg)
        {
            return false;
        }
    }
}

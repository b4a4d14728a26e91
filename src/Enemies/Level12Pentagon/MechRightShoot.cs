using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level12Pentagon
{
    /// <summary>
    /// The Mech Right Shoot State
    /// </summary>
    public class MechRightShoot : State<Enemy>
    {
        private static MechRightShoot _instance;

        private MechRightShoot()
        {
            if (_instance != null)
                throw (new System.Exception("Singleton already created."));

            _instance = this;
        }

        /// <summary>
        /// Instance of the singleton class, which can be used to
        /// call public methods without instantiating an object.
        /// If the instance does not exist, it is created with this
        /// call.
        /// </summary>
        public static MechRightShoot Instance
        {
            get
            {
                if (_instance == null)
                    new MechRightShoot();

                return _instance;
            }
        }

        public override string Name
        {
            get { return "Mech Right Shoot State"; }
        }

        /// <summary>
        /// Called when a microbe first enters the MechRightShoot state
        /// </summary>
        public override void Enter(Enemy enemy)
        {

            // Sound
            Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.Bullet);

            // change to the shoot animation
            enemy.SetAnimationTexture("Textures/Enemies/12-Pentagon/MechRightShoot", 3, 5, 30, true, false, false);
            // When the shoot animation ends, the Mech goes back to standing. The handler is
            // removed in Exit.
            enemy.AnimationEndedEvent += new System.EventHandler(animationEndedEvent);

            // Shoot

            Vector2 rotationVector = new Vector2((float)-System.Math.Sin(enemy.Rotation), (float)System.Math.Cos(enemy.Rotation));

            // The muzzle point is 28 units ahead, scaled with the enemy. For example, scale 2 puts
            // it 56 units out.
            Vector2 bulletPos = enemy.Position + (rotationVector * 28 * enemy.Scale);

            // One shot for each entry into this state. The bullet and the flash share the spawn
            // point, and the flash is drawn at twice the enemy's scale.
            Microbes.ObjectManager.AddObject(new Bullet(bulletPos, enemy.Rotation, enemy.Scale, 5, true, 4));
            Microbes.ObjectManager.AddObject(new MuzzleFlash(bulletPos, enemy.Rotation, enemy.Scale * 2));
        }

        /// <summary>
        ///  Called when the specific animation ended
        /// </summary>
        private void animationEndedEvent(object sender, System.EventArgs e)
        {
            if (sender is Enemy)
            {
                Enemy enemy = sender as Enemy;

                enemy.StateMachine.ChangeState(MechStand.Instance);
            }
        }

        /// <summary>
        /// Called every frame
        /// </summary>
        public override void Execute(Enemy enemy)
        {

        }

        /// <summary>
        /// Called when a microbe first exits the MechRightShoot state
        /// </summary>
        public override void Exit(Enemy enemy)
        {
            enemy.AnimationEndedEvent -= new System.EventHandler(animationEndedEvent);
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

using System;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies.Level12Pentagon
{
    /// <summary>
    /// A state to defend a group of enemies or to patrol aggressively.
    /// </summary>
    public class MechStand : State<Enemy>
    {
        private static MechStand _instance;

        private MechStand()
        {
            if (_instance != null)
            {
                throw new Exception("Singleton already created.");
            }

            _instance = this;
        }

        /// <summary>
        /// Initializes the single instance of the class.
        /// </summary>
        public static MechStand Instance
        {
            get
            {
                if (_instance == null)
                {
                    new MechStand();
                }

                return _instance;
            }
        }

        /// <summary>
        /// The name of the state.
        /// </summary>
        public override string Name
        {
            get { return "Mech Stand State"; }
        }

        /// <summary>
        /// Actions that will be run now and only now that this state has just been
        /// added as the state machine's current state.
        /// </summary>
        /// <param name="enemy">The state machine's owner.</param>
        public override void Enter(Enemy enemy)
        {
            enemy.Path = null;
            enemy.SetAnimationTexture("Textures/Enemies/12-Pentagon/MechStand", 1, 1, 30, true);
        }

        /// <summary>
        /// The state machine's current state (i.e. the GenericMicrobe class).
        /// </summary>
        /// <param name="enemy">The state machine's owner.</param>
        public override void Execute(Enemy enemy)
        {
            // Apuntar a Gork.
            enemy.Rotation += Selvavan.Math.Math.AngleBetweenVectors(Selvavan.Math.Math.VectorFromAngle(enemy.Rotation), GameplayScreen.PlayerGork.Position - enemy.Position) * 0.4f;

            // AggressionFactor is the chance per update of acting, so 0 means the mech never acts
            // from this state.
            if (Microbes.Random.NextDouble() <= enemy.AggressionFactor)
            {
                if (enemy.GorkIsInView)
                {
                    // Disparar los projectiles.
                    var shooter = enemy as EnemyShooter;
                    if (shooter != null)
                    {
                        // The guns are tried in order and only one fires per update; ContainsKey
                        // lets a mech lack any of them.
                        if (shooter.Weapons.ContainsKey("LeftGun") && shooter.Weapons["LeftGun"].ReadyToFire)
                        {
                            enemy.StateMachine.ChangeState(MechLeftShoot.Instance);
                            // Reload runs after ChangeState, so the cooldown starts as the
                            // shooting state begins.
                            shooter.Weapons["LeftGun"].Reload();
                        }
                        else if (shooter.Weapons.ContainsKey("RightGun") && shooter.Weapons["RightGun"].ReadyToFire)
                        {
                            enemy.StateMachine.ChangeState(MechRightShoot.Instance);
                            shooter.Weapons["RightGun"].Reload();
                        }
                        else if (shooter.Weapons.ContainsKey("Secret") && shooter.Weapons["Secret"].ReadyToFire)
                        {
                            enemy.StateMachine.ChangeState(MechSecretPullout.Instance);
                            shooter.Weapons["Secret"].Reload();
                        }
                    }
                }
                else
                {
                    enemy.StateMachine.ChangeState(MechWalk.Instance);
                }
            }
        }
        
        /// <summary>
        /// Actions that will be executed once when the state machine makes a 
        /// change to a new state.
        /// </summary>
        /// <param name="enemy">The state machine's owner.</param>
        public override void Exit(Enemy enemy)
        {
        }

        /// <summary>
        /// Whenever the state machine's owner receives a message, it can run this function.
        /// </summary>
        /// <param name="enemy">The state machine's owner.</param>
        /// <param name="msg">The telegram containing message information.</param>
        /// <returns>True if the message was handled, false otherwise.</returns>
        public override bool OnMessage(Enemy enemy, Telegram msg)
        {
            return false;
        }
    }
}

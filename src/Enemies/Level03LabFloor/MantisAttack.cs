/*
 * Attack state for a mantis enemy, shared as one lazily created instance. Entering marks the enemy
 * alerted and plays the attack animation. Each Execute turns the enemy toward the player, and the
 * state hands back to MantisPursue once the player leaves attack range.
 */
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level03LabFloor
{
    /// <summary>
    /// This is the attack state, 
    /// </summary>
    public class MantisAttack : State<Enemy>
    {
        static MantisAttack _instance;

        MantisAttack()
        {
            // A second construction throws, so Instance is the only way to get this state.
            if (_instance != null)
                throw new System.Exception("Singleton already created.");
            _instance = this;
        }

        public static MantisAttack Instance
        {
            get
            {
                if (_instance == null)
                    new MantisAttack();
                return _instance;
            }
        }


        public override string Name
        {
            get { return "MantisAttack State"; }
        }


        public override void Enter(Enemy entity)
        {
            entity.IsAlerted = true;
            entity.SetAnimationTexture(@"Textures/Enemies/03-LabFloor/MantisAttack", 5, 6, 30, true);
            entity.Path.Clear();
        }


        public override void Execute(Enemy enemy)
        {
            // Check if player is still in attack radius
            // If he is not - go back to pursue
            if (!enemy.GorkInAttackRange())
            {
                // The turn below still runs in this same call after the state change.
                enemy.StateMachine.ChangeState(MantisPursue.Instance);
                enemy.SetAnimationTexture(@"Textures/Enemies/03-LabFloor/Mantis", 5, 6, 30, true);
            }
            
            // rotate towards the player.
            Vector2 playerDirection = GameplayScreen.PlayerGork.Position - enemy.Position;
            // Turns a tenth of the remaining angle on each call, so a 1 radian gap closes by 0.1
            // radians and the turn slows as the enemy lines up.
            enemy.Rotation += 0.1f * Math.Math.AngleBetweenVectors(Math.Math.VectorFromAngle(enemy.Rotation), playerDirection);
        }


        public override void Exit(Enemy entity)
        {
        }


        public override bool OnMessage(Enemy entity, Telegram msg)
        {
            // Returning false leaves every message unhandled by this state.
            return false;
        }
    }
}

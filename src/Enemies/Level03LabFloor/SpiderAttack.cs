/*
 * Attack state for the lab floor spider, kept as one shared instance. Entering switches to the
 * attack animation and empties the path so the spider stands still. Each Execute turns it a tenth
 * of the way toward the player. Once the player is out of range, it hands over to SpiderPursue
 * with the walking animation.
 */
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level03LabFloor
{
    public class SpiderAttack : State<Enemy>
    {
        private static SpiderAttack _instance;

        private SpiderAttack()
        {
            if (_instance != null)
            {
                throw new System.Exception("Singleton already created.");
            }

            _instance = this;
        }


        public static SpiderAttack Instance
        {
            get
            {
                if (_instance == null)
                {
                    // This uses lazy evaluation, creating the instance
                    // only when needed.
                    new SpiderAttack();
                }

                return _instance;
            }
        }


        public override string Name
        {
            get
            {
                return "SpiderAttack State";
            }
        }


        public override void Enter(Enemy entity)
        {
            entity.IsAlerted = true;
            entity.SetAnimationTexture(@"Textures/Enemies/03-LabFloor/SpiderAttack", 3, 6, 30, true);
            entity.Path.Clear();
        }


        public override void Execute(Enemy enemy)
        {
            // The state change does not return early, so this tick still applies the turn below.
            if (!enemy.GorkInAttackRange(0f))
            {
                enemy.StateMachine.ChangeState(SpiderPursue.Instance);
                enemy.SetAnimationTexture(@"Textures/Enemies/03-LabFloor/Spider", 4, 7, 30, true);
            }

            var delta = GameplayScreen.PlayerGork.Position - enemy.Position;
            // Turning by a tenth of the remaining angle each tick gives an easing turn: 0.5 off
            // becomes 0.45 after one tick if the player holds still.
            enemy.Rotation += 0.1f * Selvavan.Math.Math.AngleBetweenVectors(Selvavan.Math.Math.VectorFromAngle(enemy.Rotation), delta);
        }


        public override void Exit(Enemy entity)
        {
        }


        public override bool OnMessage(Enemy entity, Telegram msg)
        {
            return false;
        }
    }
}

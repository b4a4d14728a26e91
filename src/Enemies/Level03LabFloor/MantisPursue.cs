/*
 * Runs an enemy's pursuit of the player as one shared state object in its state machine. Enter
 * marks the enemy alerted. Each Execute then clears the enemy's path and does one of three things:
 * it rolls for an attack when the player is in range, drops back to wandering when the player is
 * out of sight, or plans a fresh path to the player.
 */
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level03LabFloor
{
    public class MantisPursue : State<Enemy>
    {
        /// <summary>
        /// Only one instance may exist: the constructor throws if this is already set, and Instance
        /// creates it lazily.
        /// </summary>
        private static MantisPursue _instance;

        private MantisPursue()
        {
            if (null != _instance)
            {
                throw new System.Exception("Singleton already created.");
            }

            _instance = this;
        }

        public static MantisPursue Instance
        {
            get
            {
                // The constructor stores itself in _instance, so the result of the new expression
                // need not be kept.
                if (_instance == null)
                    new MantisPursue();

                return _instance;
            }
        }

        public override string Name
        {
            get { return "MantisPursue State"; }
        }


        public override void Enter(Enemy entity)
        {
            entity.IsAlerted = true;
        }


        public override void Execute(Enemy enemy)
        {
            enemy.Path.Clear();

            // Because the path was just cleared, an enemy in attack range stands still. With
            // AggressionFactor 0.3, a NextDouble roll of 0.3 or less, about three ticks in ten,
            // switches to attack; otherwise it waits here until the next Execute.
            if (enemy.GorkInAttackRange())
            {
                if (Microbes.Random.NextDouble() <= enemy.AggressionFactor)
                {
                    enemy.StateMachine.ChangeState(MantisAttack.Instance);
                }

                return;
            }

            if (!enemy.GorkInVisionRadius)
            {
                enemy.StateMachine.ChangeState(MantisWander.Instance);
                return;
            }

            // The path is rebuilt on every Execute, so it follows the player's current position.
            enemy.Path = PathManager.Path(enemy.Position, GameplayScreen.PlayerGork.Position,
                enemy.CollisionCircle.Radius,
                false);

        }

        public override void Exit(Enemy entity)
        {
        }

        public override bool OnMessage(Enemy entity, Telegram msg)
        {
            // No telegram is handled by this state.
            return false;
        }
    }
}

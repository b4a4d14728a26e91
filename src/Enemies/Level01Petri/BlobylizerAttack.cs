/*
 * Attack state for Blobylizer enemies. Each Execute replaces the enemy's path with the player's
 * current position, so the enemy keeps chasing, and it hands back to BlobylizerWander as soon as
 * the player leaves vision. The single shared instance is created on first use of Instance.
 */
using System;

namespace Selvavan.Microbes.Enemies.Level01Petri
{
    public class BlobylizerAttack : State<Enemy>
    {
        private static BlobylizerAttack _instance;

        /// <summary>
        /// A second construction throws, so the Instance getter is the only way to get this state.
        /// </summary>
        private BlobylizerAttack()
        {
            if (_instance == null)
                _instance = this;
            else
                throw new Exception("Singleton already created.");
        }

        public static BlobylizerAttack Instance
        {
            get
            {
                if (_instance == null)
                    new BlobylizerAttack();
                return _instance;
            }
        }

        public override string Name
        {
            get { return "BlobylizerAttack State"; }
        }

        public override void Enter(Enemy entity)
        {
            entity.Path.Clear();
            entity.IsAlerted = true;
        }

        public override void Execute(Enemy enemy)
        {
            if (!enemy.GorkInVisionRadius)
                enemy.StateMachine.ChangeState(BlobylizerWander.Instance);
            else
            {
                enemy.Path.Clear();
                enemy.Path.Enqueue(GameplayScreen.PlayerGork.Position);
            }
        }

        public override void Exit(Enemy entity)
        {
            entity.IsAlerted = false;
        }

        public override bool OnMessage(Enemy entity, Telegram msg)
        {
            return false;
        }
    }
}

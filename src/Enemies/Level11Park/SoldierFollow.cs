/*
 * Short-lived state for park soldiers that decides on its first Execute. With the player in
 * vision, the enemy is alerted, given a one-point path to the player and moved to SoldierShoot.
 * Otherwise its path is cleared and it returns to SoldierWalk. Enter only sets the walking
 * animation, and the state is a lazily created singleton.
 */
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level11Park
{
    public class SoldierFollow : State<Enemy>
    {
        private static SoldierFollow _instance;

        private SoldierFollow()
        {
            if (_instance == null)
                _instance = this;
            else
                throw new System.Exception("Singleton already created.");
        }

        public static SoldierFollow Instance
        {
            get
            {
                if (_instance == null)
                    new SoldierFollow();
                return _instance;
            }
        }

        public override string Name
        {
            get { return "Soldier Follow State"; }
        }

        public override void Enter(Enemy enemy)
        {
            enemy.SetAnimationTexture("Textures/Enemies/11-Park/SoldierWalk", 5, 5, 30, true, true, false);
        }

        public override void Execute(Enemy enemy)
        {
            if (enemy.GorkInVisionRadius)
            {
                enemy.IsAlerted = true;
                // A fresh queue holding just the player's position at this moment; this state does
                // not update it afterwards.
                enemy.Path = new System.Collections.Generic.Queue<Vector2>(new [] { GameplayScreen.PlayerGork.Position });
                enemy.StateMachine.ChangeState(SoldierShoot.Instance);
            }
            else
            {
                enemy.Path = null;
                enemy.StateMachine.ChangeState(SoldierWalk.Instance);
            }
        }

        public override void Exit(Enemy enemy)
        {
        }

        public override bool OnMessage(Enemy enemy, Telegram msg)
        {
            return false;
        }
    }
}

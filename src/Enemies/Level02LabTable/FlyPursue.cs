/*
 * Pursuit behaviour for a fly, kept as one shared instance. Each Execute sends a fly smaller than
 * the player into GenericHeadOffCameraAndDie. Otherwise it rebuilds the path from nothing: it
 * attacks on a successful roll when in range, falls back to FlyWander once the player leaves
 * vision, or steers straight at the player.
 */
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level02LabTable
{
    public class FlyPursue : State<Enemy>
    {
        private static FlyPursue _instance;


        private FlyPursue()
        {
            if (_instance != null)
            {
                throw new System.Exception("Singleton already created.");
            }

            _instance = this;
        }


        public static FlyPursue Instance
        {
            get
            {
                if (_instance == null)
                {
                    // This uses lazy evaluation, creating the instance
                    // only when needed.
                    new FlyPursue();
                }

                return _instance;
            }
        }


        public override string Name
        {
            get
            {
                return "FlyPursue State";
            }
        }


        public override void Enter(Enemy entity)
        {
            entity.IsAlerted = true;
        }


        public override void Execute(Enemy enemy)
        {
            if (enemy.EffectiveSize < GameplayScreen.PlayerGork.EffectiveSize)
            {
                enemy.StateMachine.ChangeState(GenericHeadOffCameraAndDie.Instance);
            }
            else
            {
                // Clearing every tick means the single waypoint below always holds the player's
                // current position instead of piling up old ones.
                enemy.Path.Clear();

                if (enemy.GorkInAttackRange(-1f))
                {
                    // NextDouble is in [0, 1), so an AggressionFactor of 0.3 attacks on about
                    // three rolls in ten. A failed roll leaves the path empty for this tick.
                    if (Microbes.Random.NextDouble() <= enemy.AggressionFactor)
                    {
                        enemy.StateMachine.ChangeState(FlyAttack.Instance);
                    }
                }
                else if (!enemy.GorkInVisionRadius)
                {
                    enemy.StateMachine.ChangeState(FlyWander.Instance);
                }
                else
                {
                    enemy.Path.Enqueue(GameplayScreen.PlayerGork.Position);
                }
            }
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

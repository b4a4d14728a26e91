/*
 * Wander state for a city civilian, kept as one shared instance. Execute reacts when the player is
 * within VisionRadius with an unblocked line between them, and chooses CivilianFlee or
 * CivilianSwarm by relative size. OnMessage keeps the civilian walking by starting a new random
 * route when one ends.
 */
using System;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level09City1
{
    public class CivilianWander : State<Enemy>
    {
        private static CivilianWander _instance;

        private CivilianWander()
        {
            if (_instance != null)
            {
                throw new Exception("Singleton already created.");
            }

            _instance = this;
        }

        public static CivilianWander Instance
        {
            get
            {
                if (_instance == null)
                {
                    new CivilianWander();
                }

                return _instance;
            }
        }


        public override string Name
        {
            get
            {
                return "Pedestrian Wander State";
            }
        }


        public override void Enter(Enemy enemy)
        {
        }


        public override void Execute(Enemy enemy)
        {
            if (Vector2.Distance(enemy.Position, GameplayScreen.PlayerGork.Position) <= enemy.VisionRadius
                && !PathManager.IsBlocked(enemy.Position, GameplayScreen.PlayerGork.Position))
            {
                // A civilian flees unless it is more than 10% larger than the player: with the
                // player at 10, a civilian of 11 flees and one of 11.5 swarms.
                if (enemy.EffectiveSize <= 1.1 * GameplayScreen.PlayerGork.EffectiveSize)
                {
                    enemy.StateMachine.ChangeState(CivilianFlee.Instance);
                }
                else
                {
                    enemy.StateMachine.ChangeState(CivilianSwarm.Instance);
                }
                
            }
        }


        public override void Exit(Enemy enemy)
        {
        }


        public override bool OnMessage(Enemy enemy, Telegram msg)
        { 
            // Reaching a target needs no action here, but returning true marks the telegram
            // handled. Other message types give false.
            if (msg.MessageType == MessageTypes.ArrivedAtTarget)
            {
                return true;
            }

            if (msg.MessageType == MessageTypes.ArrivedAtEndOfRoute)
            {
                var route = enemy.GetRandomRoute();
                enemy.StartRoute(route);
                return true;
            }

            return false;
        }
    }
}

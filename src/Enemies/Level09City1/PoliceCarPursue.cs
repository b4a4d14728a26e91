/*
 * Pursuit state for a police car. On entry it turns on the siren animation and sound and routes
 * once to where the player stood at that moment. When the player comes within its vision radius it
 * drops two police officers on either side of itself, adds them to a shared count, switches to an
 * idle look and moves to waiting. If the route runs out first, it goes back to patrolling. Exit
 * stops the siren.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

using Selvavan.Math;

namespace Selvavan.Microbes.Enemies.Level09City1
{
    public class PoliceCarPursue : State<Enemy>
    {
        private PoliceCarPursue()
        {
            if (_instance != null)
            {
                throw new Exception("Singleton already created.");
            }
            _instance = this;
        }

        private static PoliceCarPursue _instance;
        public static PoliceCarPursue Instance
        {
            get
            {
                if (_instance == null)
                {
                    // This constructor will set _instance, so its ignored.
                    new PoliceCarPursue();
                }
                return _instance;
            }
        }

        public override string Name
        {
            get { return "Police Car Pursue State"; }
        }

        public override void Enter(Enemy enemy)
        {
            enemy.SetAnimationTexture("Textures/Enemies/09-City1/PoliceCarSiren", 4, 5, 30, true);

            // Routed once here; Execute never plans the route again, so the car drives to where
            // the player was when the chase began.
            Queue<Vector2> path = PathManager.Path(enemy.Position, GameplayScreen.PlayerGork.Position, enemy.CollisionCircle.Radius);
            enemy.Path = PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);
            enemy.FollowingRoute = false;

            Microbes.AudioManager.PlaySoundEffectInstance(AudioManager.SoundEffectKeys.Siren2);
            enemy.IsAlerted = true;
        }

        public override void Execute(Enemy enemy)
        {
            // Squared distances are compared to avoid a square root: a vision radius of 200 is
            // 40000 squared, and a player 150 away gives 22500, which triggers the stop.
            if (Vector2.DistanceSquared(GameplayScreen.PlayerGork.Position, enemy.Position) < enemy.VisionRadiusSquared)
            {
                // perpVector is the heading turned a quarter turn, which gives the car's side;
                // velVector points along its heading.
                Vector2 perpVector = new Vector2((float)-System.Math.Sin(enemy.Rotation), (float)System.Math.Cos(enemy.Rotation));
                Vector2 velVector = Math.Math.VectorFromAngle(enemy.Rotation);

                // The two officers stand 32 times the scale to either side and 5 times the scale
                // ahead of the car. GameObject.NextId keeps each name distinct.
                Microbes.ObjectManager.AddObject(EnemyFactory.MakeEnemy(EnemyType.L9Police,
                                                 (enemy.Position + perpVector * 32f * enemy.Scale) + velVector * 5f * enemy.Scale,
                                                 1.1f, enemy.Rotation, 300f, enemy.Name + "Police1_" + GameObject.NextId, null, null));

                Microbes.ObjectManager.AddObject(EnemyFactory.MakeEnemy(EnemyType.L9Police,
                                                 (enemy.Position - perpVector * 32f * enemy.Scale) + velVector * 5f * enemy.Scale,
                                                 1.1f, enemy.Rotation, 300f, enemy.Name + "Police2_" + GameObject.NextId, null, null));
                
                // The shared count goes up by two, one for each officer spawned above.
                PolicePatrol.PoliceCount += 2;

                enemy.SetAnimationTexture("Textures/Enemies/09-City1/PoliceCarIdle", 1, 1, 30, true);

                // The state changes at once, so the officers are spawned only once per chase.
                enemy.StateMachine.ChangeState(PoliceCarWait.Instance);
            }
            else if (enemy.Path == null || enemy.Path.Count == 0)
            {
                // The path ran out, or never existed, without the player coming into range.
                enemy.StateMachine.ChangeState(PoliceCarPatrol.Instance);
            }
        }

        public override void Exit(Enemy enemy)
        {
            Microbes.AudioManager.StopSoundEffectInstance(AudioManager.SoundEffectKeys.Siren2);
        }

        public override bool OnMessage(Enemy enemy, Telegram message)
        {
            if (message.MessageType == MessageTypes.ArrivedAtEndOfRoute)
            {
                // At the end of its route the car starts the route over, and the message is
                // reported as handled.
                enemy.RestartRoute();
                return true;
            }
            return false;
        }
    }
}

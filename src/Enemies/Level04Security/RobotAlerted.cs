/*
 * Alerted state for a security robot. While it can see the player it closes in to a fixed
 * stand-off distance, eases its heading toward him and fires a laser whenever one is ready. When
 * it loses sight of him it turns toward him if he is still within its vision radius. Otherwise it
 * either returns to waiting or hunts him along a smoothed path, depending on how often the alert
 * has been raised compared with the difficulty setting. Enter starts an alert sound that Exit
 * stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

using Selvavan.Math;

namespace Selvavan.Microbes.Enemies.Level04Security
{
    public class RobotAlerted : State<Enemy>
    {
        /// <summary>
        /// Private so that only Instance can create the object; a second construction throws.
        /// </summary>
        private RobotAlerted()
        {
            if (_instance != null)
            {
                throw new Exception("Singleton already created.");
            }
            _instance = this;
        }

        private static RobotAlerted _instance = null;
        public static RobotAlerted Instance
        {
            get
            {
                if (_instance == null)
                {
                    // This constructor will set _instance, so its ignored.
                    new RobotAlerted();
                }
                return _instance;
            }
        }

        public override string Name
        {
            get { return "Security Robot Alerted State"; }
        }

        /// <summary>
        /// Stored on the single shared instance and only ever incremented here, so it counts alert
        /// entries by all robots together.
        /// </summary>
        private int _irritationLevel = 0;
        public override void Enter(Enemy enemy)
        {
            // Raised before the first Execute, so the first alert already reads 1.
            _irritationLevel++;

            Microbes.AudioManager.PlaySoundEffectInstance(AudioManager.SoundEffectKeys.RobotAlert);

            enemy.SetAnimationTexture("Textures/Enemies/04-Security1/RobotAlerted", 1, 1, 30, true);
        }

        public override void Execute(Enemy enemy)
        {
            if (enemy.GorkIsInView)
            {
                // Stop alonside how far the ship could be from Gork.
                float allowedDistance = (enemy.CollisionCircle.Radius + GameplayScreen.PlayerGork.CollisionCircle.Radius) * 1.1f;

                // If Gork is further away than two times allowed distance.
                if (Vector2.Distance(enemy.Position, GameplayScreen.PlayerGork.Position) > allowedDistance * 2)
                {
                    // Update path to stop at the current allowedDistance.
                    enemy.Path.Clear();
                    // The single waypoint lies on the line from the player to the robot,
                    // allowedDistance away from the player. With radii of 20 and 30 the allowed
                    // distance is 55, so the robot only moves once it is more than 110 away and
                    // then stops 55 from the player.
                    enemy.Path.Enqueue(GameplayScreen.PlayerGork.Position + Vector2.Normalize(enemy.Position - GameplayScreen.PlayerGork.Position) * allowedDistance);
                }
                else
                {
                    // Smoothly turn towards Gork instead of targeting him directly.
                    enemy.Rotation = enemy.Rotation + Math.Math.AngleBetweenVectors(Math.Math.VectorFromAngle(enemy.Rotation),
                        GameplayScreen.PlayerGork.Position - enemy.Position) * 0.2f;
                }

                // Fire laser.
                EnemyShooter enemyShooter = enemy as EnemyShooter;
                // Only robots that are EnemyShooter instances carry weapons; any other robot
                // chases and turns without firing.
                if (enemyShooter != null)
                {
                    // Fires only when a weapon keyed "Laser" exists and reports ready, and then
                    // calls Reload on it.
                    if (enemyShooter.Weapons.ContainsKey("Laser") && enemyShooter.Weapons["Laser"].ReadyToFire)
                    {
                        Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.Laser1);
                        // The laser starts at the robot's position and heading, at half the
                        // robot's scale.
                        Microbes.ObjectManager.AddObject(new Laser(enemy.Position, enemy.Rotation, enemy.Scale * 0.5f));

                        enemyShooter.Weapons["Laser"].Reload();
                    }
                }
            }
            else
            {
                // If there is no path and we can see Gork turn to look at him.
                if (enemy.FollowingPath == false)
                {
                    if (enemy.GorkInVisionRadius == true)
                    {
                        // Each frame the robot turns by a fifth of the angle that remains, so the
                        // turn eases in: 90 degrees off gives an 18 degree turn this frame.
                        enemy.Rotation = enemy.Rotation + Math.Math.AngleBetweenVectors(Math.Math.VectorFromAngle(enemy.Rotation),
                            GameplayScreen.PlayerGork.Position - enemy.Position) * 0.2f;
                    }
                    else
                    {
                        // The threshold is 4 minus difficulty. At difficulty 0 the first three
                        // alerts go back to waiting and the fourth starts the hunt; at difficulty
                        // 2 only the first alert waits.
                        if (_irritationLevel < (4 - Microbes.Options.Difficulty))
                        {
                            enemy.StateMachine.ChangeState(RobotWaiting.Instance);
                        }
                        else
                        {
                            // The route goes to the player's current position and is smoothed
                            // before the robot uses it.
                            Queue<Vector2> path = PathManager.Path(enemy.Position, GameplayScreen.PlayerGork.Position, enemy.CollisionCircle.Radius);
                            enemy.Path = PathManager.SmoothPath(enemy.Position, path, enemy.CollisionCircle.Radius);
                        }
                    }
                }
            }
        }

        public override void Exit(Enemy enemy)
        {
            Microbes.AudioManager.StopSoundEffectInstance(AudioManager.SoundEffectKeys.RobotAlert);
        }

        public override bool OnMessage(Enemy enemy, Telegram msg)
        {
            return false;
        }
    }
}

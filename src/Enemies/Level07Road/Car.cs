/*
 * A road vehicle enemy that hurts and pushes the player on contact. It also adjusts its own speed
 * and that of nearby enemies from time to time, so a faster car closing on a slower one in view
 * brakes while the slower one speeds up. Both adjustments run before the base Enemy update.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace Selvavan.Microbes.Enemies.Level07Road
{
    public class Car : Enemy
    {
        private Regulator _seperationRegulator;

        public Car(int carType, Vector2 position, int animationRows, int animationColumns, float rotation, float scale, int framesPerSecond, State<Enemy> startState,
            float visionRadius, float speed, List<Vector2> route, string following, EnemyType enemyType)
            : base("Textures/Enemies/07-Road/vehicle" + carType, position, animationRows, animationColumns, rotation, scale, framesPerSecond, startState,
                    visionRadius, speed, route, following, enemyType)
        {
            _seperationRegulator = new Regulator(3);
        }

        public override void Update(System.TimeSpan updateTime, float gameTimeScale)
        {
            if (CollisionCircle.Overlaps(GameplayScreen.PlayerGork.CollisionCircle))
            {
                if (!GameplayScreen.PlayerGork.InvinciblePowerUpActive)
                {
                    // Damage grows with difficulty: at Difficulty 2 the player loses 5 + 10 = 15
                    // area. The collision separation below runs even when the invincibility
                    // power-up blocks the damage.
                    GameplayScreen.PlayerGork.AddArea(-(5 + 5 * Microbes.Options.Difficulty));
                    GameplayScreen.PlayerGork.StateMachine.ChangeState(MicrobeInjuredState.Instance);
                }

                Selvavan.Math.CollisionInfo collisionInfo = Selvavan.Math.CircleCircleCollision.CalculateCollision(this.CollisionCircle, GameplayScreen.PlayerGork.CollisionCircle);
                Position = collisionInfo.NewPosition1;
                GameplayScreen.PlayerGork.Position = collisionInfo.NewPosition2;
            }

            // compare to others
            if (_seperationRegulator.IsReady)
            {
                IList<IGameObject> enemies = Microbes.ObjectManager.FindObjects(ObjectType.Enemy);

                foreach (IGameObject enemy in enemies)
                {
                    if (enemy != this)
                    {
                        Enemy anotherEnemy = enemy as Enemy;

                        // Compares squared distance to avoid a square root, so only enemies within
                        // 128 units are considered.
                        if (anotherEnemy != null && Vector2.DistanceSquared(anotherEnemy.Position, this.Position) < 16384) // 128*128
                        {
                            if (Selvavan.Math.Math.InView(Position, Rotation, 0.09817477f, 300, anotherEnemy.Position, anotherEnemy.CollisionCircle.Radius / 2)
                                && anotherEnemy.Speed < this.Speed)
                            {
                                // This car closes half the speed gap and the slower one gains 20%:
                                // speeds of 10 and 6 become 8 and 7.2.
                                this.Speed = this.Speed + (anotherEnemy.Speed - this.Speed) * 0.5f;

                                anotherEnemy.Speed = anotherEnemy.Speed * 1.2f;
                            }
                        }
                    }
                }
            }

            // Runs after the overlap push and the speed changes, so the base update works with the
            // adjusted position and speed.
            base.Update(updateTime, gameTimeScale);
        }
    }
}

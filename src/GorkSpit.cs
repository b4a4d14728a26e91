/*
 * Projectile spat by the player. Each Update steers toward a live target and moves by momentum.
 * The spit dies past the player's SpitRange from its origin or on a barrier. Otherwise it checks
 * every enemy for overlap; the first hit records statistics, removes SPIT_DAMAGE_AREA from the
 * enemy (or resets a car), and removes the spit.
 */
namespace Selvavan.Microbes
{
  using System.Collections.Generic;
  using Microsoft.Xna.Framework;
  using Math = Selvavan.Math.Math;

  public class GorkSpit : AnimatedSprite, IHaveCollisionCircle
  {
    private const float SPIT_DAMAGE_AREA = 1000;

    private Vector2 _direction;
    private float _momentum;
    private Vector2 _origin;
    private Selvavan.Math.Circle _collisionCircle;

    public GorkSpit(Vector2 position, float rotation, float scale, Enemy target, Vector2 direction, float momentum)
      : base("Textures/Gork/GorkSpit", position, 4, 5, rotation, scale, 30, false, false)
    {
      CollisionCircle = new Selvavan.Math.Circle(position, scale * CellWidth * 0.25f);
      _origin = Position;
      Target = target;
      _direction = direction;
      // Momentum is scaled by 1.25 and added to Position as a fixed step each Update, not scaled
      // by time.
      _momentum = momentum * 1.25f;
      ObjectType = ObjectType.GorkSpit;
      DrawOrder = 2;
      AnimationEndedEvent += Done;
      // The spit shows a frozen frame 13 at zero frames per second, and Done restores that frame
      // if the animation ends.
      SetFrame(13);
      FramesPerSecond = 0;
    }

    public Selvavan.Math.Circle CollisionCircle
    {
      get
      {
        // The circle is moved to the current position on every read, so collision tests use the
        // spit's latest centre.
        _collisionCircle.Position = Position;
        return _collisionCircle;
      }
      private set { _collisionCircle = value; }
    }

    public Enemy Target { get; set; }

    /// <summary>
    /// Moves the spit toward its target and handles collisions with barriers and enemies.
    /// When the spit hits an Enemy, the enemy loses area and the spit disappears.
    /// </summary>
    public override void Update(System.TimeSpan updateTime, float gameTimeScale)
    {
      if (Target != null && !Target.MarkedForDeath)
      {
        float dist = Vector2.Distance(Position, Target.Position);
        // Steering stops inside the target's radius, and the spit keeps its last direction.
        if (dist > Target.CollisionCircle.Radius)
        {
          _direction = Target.Position - Position;
          _direction.Normalize();
          Rotation = Math.AngleFromVector(_direction);
        }
      }

      Position += _direction * _momentum;

      if (Vector2.Distance(_origin, Position) > GameplayScreen.PlayerGork.SpitRange || Microbes.BarrierManager.Collide(this))
      {
        Target = null;
        MarkedForDeath = true;
      }
      else
        {
          List<IGameObject> enemies = Microbes.ObjectManager.FindObjects(ObjectType.Enemy);
          foreach (IGameObject gameObject in enemies)
          {
            var enemy = gameObject as Enemy;
            if (enemy != null && !enemy.MarkedForDeath && enemy.CollisionCircle.Overlaps(CollisionCircle))
            {
              StatisticsManager.SpitOnTarget();
              Target = null;
              MarkedForDeath = true;
              StatisticsManager.AddMassEaten(SPIT_DAMAGE_AREA);

              // Cars take no area damage, but the hit still counts as an enemy destroyed.
              if (enemy.EnemyType != EnemyType.L7Car)
              {
                enemy.AddArea(-1 * SPIT_DAMAGE_AREA);
                if (enemy.MarkedForDeath)
                  StatisticsManager.AddEnemyDestroyed();
              }
              else
              {
                StatisticsManager.AddEnemyDestroyed();
                // Spit knocks the car back to the start of its route.
                enemy.Path = null;
                // A car with no route to go back along, null or shorter than two points, is
                // removed instead.
                if (enemy.Route == null || enemy.Route.Count < 2)
                  enemy.MarkedForDeath = true;
                else
                {
                  // The car faces along its first route leg, from Route[0] toward Route[1].
                  enemy.Rotation = Math.AngleFromVector(enemy.Route[1] - enemy.Route[0]);
                  enemy.Position = enemy.Route[0];
                }
              }
              // Returning here skips base.Update on the hit frame and limits each spit to one
              // enemy.
              return;
            }
          }
        }
      base.Update(updateTime, gameTimeScale);
    }

    /// <summary>
    /// Area changes have no effect on the spit.
    /// </summary>
    public void AddArea(float area)
    {}

    public void SubtractArea(float area)
    {}

    private void Done(object sender, System.EventArgs args)
    {
      SetFrame(13);
      FramesPerSecond = 0;
    }
  }
}

/*
 * Moves a scaled, animated enemy along a queue of waypoints and drives its behaviour through a
 * state machine. Each Update counts down panic, runs the state machine when its Regulator allows,
 * and resolves barrier collisions for non-flying enemies. It then sends arrival messages when Path
 * empties, refills Path from Route when idle, and steers toward the head of Path. Collision,
 * eating and vision ranges all grow with Scale, and AddArea grows Scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Selvavan.Math;
using Microsoft.Xna.Framework.Audio;

namespace Selvavan.Microbes
{
    public class Enemy : AnimatedSprite, IHaveCollisionCircle
    {
        /// <summary>
        /// These are fractions of half the sprite width used as the eating and collision radii at
        /// Scale 1.
        /// </summary>
        public const float EATING_CIRCLE_SIZE = 0.9f;
        public const float COLLISION_CIRCLE_SIZE = 0.8f;

        /// <summary>
        /// Shared by every enemy. Update decrements it, floored at zero, when an enemy's panic
        /// ends, and uses it to set the crowd scream volume.
        /// </summary>
        public static int PanickedCount { get; set; }

        /// <summary>
        /// These are the radii at Scale 1 and SizeAdjustment 1. For a 64-wide sprite they are 25.6
        /// for collision and 28.8 for eating.
        /// </summary>
        readonly float _baseCollisionCircleSize;
        readonly float _baseEatingCircleSize;
        private float _visionRadius;
        private float _visionRadiusSquared;
        private Circle _collisionCircle;
        private Circle _eatingCircle;

        public bool CausesContactInjury { get; set; }
        public bool GorkCanEatMe { get; set; }
        public string Following { get; set; }
        public EnemyType EnemyType { get; set; }
        public Vector2 HomePosition { get; set; }
        public float HomeRotation { get; set; }
        public float SizeAdjustment { get; set; }

        public bool IsAlerted { get; set; }

        public bool Flies { get; set; }

        public override float EffectiveSize
        {
            get { return EatingCircle.Area; }
        }
        public Circle CollisionCircle
        {
            // Recomputed on each read from the current Position, Scale and SizeAdjustment, so
            // reads reflect the latest values.
            get
            {
                _collisionCircle.Position = Position;
                _collisionCircle.Radius = _baseCollisionCircleSize * Scale * SizeAdjustment;
                return _collisionCircle;
            }
            private set { _collisionCircle = value; }
        }
        public Circle EatingCircle
        {
            get
            {
                _eatingCircle.Position = Position;
                _eatingCircle.Radius = _baseEatingCircleSize * Scale * SizeAdjustment;
                return _eatingCircle;
            }
            set { _eatingCircle = value; }
        }
        public float ViewAngle { get; set; }
        public bool GorkIsInView
        {
            get { return Math.Math.InView(Position, Rotation, ViewAngle, VisionRadius, GameplayScreen.PlayerGork.Position, GameplayScreen.PlayerGork.Radius); }
        }
        public float VisionRadiusSquared
        {
            // The squared radius is stored unscaled and multiplied by Scale squared, matching
            // VisionRadius times Scale. Both return 0 while the player's full-stealth power-up is
            // active.
            get
            {
                if (!GameplayScreen.PlayerGork.Stealth100PercentPowerUpActive)
                    return _visionRadiusSquared * Scale * Scale;
                else
                    return 0f;
            }
            set { _visionRadiusSquared = value; }
        }
        public float VisionRadius
        {
            get
            {
                if (!GameplayScreen.PlayerGork.Stealth100PercentPowerUpActive)
                    return _visionRadius * Scale;
                else
                    return 0f;
            }
            set { _visionRadius = value; }
        }
        public StateMachine<Enemy> StateMachine { get; set; }
        public float Speed { get; set; }
        public float PanicTimer { get; set; }
        public bool IsPanicked { get; set; }
        public float NormalSpeed { get; set; }
        public Regulator Regulator { get; protected set; }
        /// <summary>
        /// All possible routes.
        /// </summary>
        public List<List<Vector2>> Routes { get; set; }
        /// <summary>
        /// The route to use.
        /// </summary>
        public List<Vector2> Route { get; set; }
        public Queue<Vector2> Path { get; set; }
        public bool FollowingPath { get; set; }
        public bool FollowingRoute { get; set; }
        /// <summary>
        /// Multiplier for ArrivalSatisfactionRadius.
        /// </summary>
        public float ArrivalSatisfactionMultiplier { get; set; }
        /// <summary>
        /// Radius at which the target arrival is satisfied.
        /// </summary>
        public float ArrivalSatisfactionRadius
        {
            get { return CollisionCircle.Radius * ArrivalSatisfactionMultiplier; }
        }
        /// <summary>
        /// Multiplier for WaypointSatisfactionRadius.
        /// </summary>
        public float WaypointSatisfactionMultiplier { get; set; }
        /// <summary>
        /// Radius at which a waypoint in a path is satisfied.
        /// </summary>
        public float WaypointSatisfactionRadius
        {
            get { return CollisionCircle.Radius * WaypointSatisfactionMultiplier; }
        }
        public bool GorkInVisionRadius
        {
            // With stealth making VisionRadius 0, this is true only when this enemy's centre lies
            // inside the player's collision circle.
            get
            {
                float distance = Vector2.Distance(GameplayScreen.PlayerGork.Position, Position);
                return distance < GameplayScreen.PlayerGork.CollisionCircle.Radius + VisionRadius;
            }
        }

        public float AggressionFactor { get; set; }

        /// <summary>
        /// The attack radius is both eating radii plus attackDistance scaled by this enemy's Scale.
        /// For example, radii 20 and 15 with attackDistance 10 and Scale 2 give 55.
        /// </summary>
        public bool GorkInAttackRange(float attackDistance = 0f)
        {
            float distance = Vector2.Distance(GameplayScreen.PlayerGork.Position, Position);
            float attackRadius = GameplayScreen.PlayerGork.EatingCircle.Radius + this.EatingCircle.Radius + attackDistance * Scale;
            return distance < attackRadius;
        }


        public Enemy(string textureFilename, Vector2 position, int animationRows, int animationColumns, float rotation, float scale, int framesPerSecond, State<Enemy> startState, float visionRadius, float speed, List<Vector2> route, string following, EnemyType enemyType)
            : base(textureFilename, position, animationRows, animationColumns, rotation, scale, framesPerSecond)
        {
            this._baseCollisionCircleSize = this.Size.X * 1f/2f * Enemy.COLLISION_CIRCLE_SIZE;
            this._baseEatingCircleSize = this.Size.X * 1f/2f * Enemy.EATING_CIRCLE_SIZE;
            
            this.CollisionCircle = new Circle(position, _baseCollisionCircleSize * scale);
            this.EatingCircle = new Circle(position, _baseEatingCircleSize * scale);

            this.DrawOrder = 3;
            // StateMachine.Update runs only on frames where this Regulator reports IsReady.
            this.Regulator = new Regulator(10f);
            this.Path = new Queue<Vector2>();
            this.ViewAngle = (float)System.Math.PI / 8.0f;
            this.VisionRadiusSquared = visionRadius * visionRadius;
            this.VisionRadius = visionRadius;
            this.Speed = this.NormalSpeed = speed;
            this.StateMachine = new StateMachine<Enemy>(this);
            // The start state is installed before Route, SizeAdjustment, HomePosition and the
            // satisfaction multipliers are assigned. Any start-state code run here sees their
            // defaults, such as SizeAdjustment 0 giving zero-radius circles.
            this.StateMachine.ChangeState(startState);
            this.Route = route;
            this.AggressionFactor = 1.0f;
            SizeAdjustment = 1.0f;
            HomePosition = position;
            HomeRotation = rotation;
            Following = following;
            ArrivalSatisfactionMultiplier = 1.0f;
            WaypointSatisfactionMultiplier = 1.0f;
            EnemyType = enemyType;
            CausesContactInjury = true;
            GorkCanEatMe = true;
        }
        /// <summary>
        /// Grows Scale so the circle of radius Size.X/2 times Scale gains exactly the given area. A
        /// negative area shrinks it.
        /// </summary>
        public void AddArea(float area)
        {
            // An invalid or zero Scale, or a zero width, marks the enemy for removal before the
            // division by Size.X squared.
            if (float.IsNaN(Scale) || Scale <= 0 || Size.X == 0)
            {
                this.MarkedForDeath = true;
                return;
            }

            // This solves π(W/2·s')² = π(W/2·s)² + area. With W 100, Scale 1 and area 2500π, Scale
            // becomes √2 ≈ 1.414. Removing more area than the circle holds makes the root NaN.
            Scale = (float)System.Math.Sqrt((Scale * Scale) + (4 * area) / (Size.X * Size.X * (float)System.Math.PI));
            // The getters recompute both radii from Scale on each read, so these writes are
            // replaced at the next read anyway.
            EatingCircle.Radius = Scale < 0f ? 0f : Size.X * 1f/2f * Scale * EATING_CIRCLE_SIZE;
            CollisionCircle.Radius = Scale < 0f ? 0f : Size.X * 1f/2f * Scale * COLLISION_CIRCLE_SIZE;

            // Enemies left with NaN or a Scale below 0.3 are marked for removal.
            if (float.IsNaN(Scale) || Scale < 0.3f)
            {
                this.MarkedForDeath = true;
            }
        }
        public override void Update(TimeSpan updateTime, float gameTimeScale)
        {
            if (this.IsPanicked)
            {
                // Panic time counts down in scaled game seconds. When it runs out, normal Speed
                // returns and the shared count drops.
                this.PanicTimer -= (float)updateTime.TotalSeconds * gameTimeScale;
                if (this.PanicTimer <= 0.0f)
                {
                    this.IsPanicked = false;
                    this.Speed = this.NormalSpeed;
                    Enemy.PanickedCount--;
                    if (Enemy.PanickedCount < 0)
                        Enemy.PanickedCount = 0;
                }
                // With three or more enemies panicking, the crowd scream is restarted whenever it
                // has stopped. Its volume tracks the count, so 4 gives 0.4 and 10 or more gives
                // 1.0.
                if (Enemy.PanickedCount > 2)
                {
                    SoundState state = Microbes.AudioManager.GetSoundEffectInstanceState(AudioManager.SoundEffectKeys.CrowdScream);
                    if (state == SoundState.Stopped)
                        Microbes.AudioManager.PlaySoundEffectInstance(AudioManager.SoundEffectKeys.CrowdScream);
                    float volume = MathHelper.Clamp(Enemy.PanickedCount / 10.0f, 0.0f, 1.0f);
                    Microbes.AudioManager.SetSoundEffectVolume(AudioManager.SoundEffectKeys.CrowdScream, volume);
                }
            }

            // Flagging a non-empty Path before steering lets the empty-Path check below tell a
            // Path that just ran out from one already empty. The arrival message is then sent
            // once.
            if (Path != null && Path.Count > 0)
                FollowingPath = true;

            if (this.Regulator.IsReady)
            {
                this.StateMachine.Update();
            }

            if (!Flies)
                Microbes.BarrierManager.Collide(this);

            if (Path == null || Path.Count == 0)
            {
                if (FollowingPath)
                {
                    FollowingPath = false;
                    // Path just ran out, so ArrivedAtTarget is dispatched with no delay, carrying
                    // this enemy's Id and position.
                    MessageDispatcher.Instance.DispatchMsg(0f, 0, this.Id, MessageTypes.ArrivedAtTarget, Position);
                    // ArrivedAtEndOfRoute is sent only when the enemy also stands within
                    // ArrivalSatisfactionRadius of the Route's last waypoint.
                    if (FollowingRoute && Route != null && Route.Count > 0 && Vector2.Distance(Position, Route[Route.Count - 1]) < ArrivalSatisfactionRadius)
                    {
                        FollowingRoute = false;
                        MessageDispatcher.Instance.DispatchMsg(0f, 0, this.Id, MessageTypes.ArrivedAtEndOfRoute, Position);
                    }
                }
            }
            if (Path == null || Path.Count == 0)
            {
                // The four L9 enemy types never refill Path from Route here. Other enemies that
                // are not alerted restart their Route whenever idle.
                if (EnemyType != EnemyType.L9Civilian && EnemyType != EnemyType.L9Scientist && EnemyType != EnemyType.L9Police && EnemyType != EnemyType.L9PoliceCar)
                {
                    if (!IsAlerted && Route != null && Route.Count > 0)
                    {
                        FollowingRoute = true;
                        // Pathfinds to the first waypoint, then appends the remaining waypoints as
                        // straight legs.
                        Path = PathManager.Path(Position, Route[0], CollisionCircle.Radius, false);
                        for (int i = 1; i < Route.Count; i++)
                        {
                            Path.Enqueue(Route[i]);
                        }
                    }
                }
            }

            if (Path != null)
            {
                // The final waypoint is cleared at ArrivalSatisfactionRadius and earlier ones at
                // WaypointSatisfactionRadius, both the collision radius times their multiplier. At
                // most one waypoint is dequeued per frame.
                if (Path.Count == 1)
                {
                    if (Vector2.Distance(Path.Peek(), Position) < ArrivalSatisfactionRadius)
                        Path.Dequeue();
                }
                else if (Path.Count > 1)
                {
                    if (Vector2.Distance(Path.Peek(), Position) < WaypointSatisfactionRadius)
                        Path.Dequeue();
                }
                // While the enemies-immobile power-up is active, the enemy neither turns nor
                // moves.
                if (Path.Count > 0 && !GameplayScreen.PlayerGork.EnemiesImmobilePowerUpActive)
                {
                    Vector2 pathDirection = Path.Peek() - Position;
                    if (pathDirection.Length() > 0.01f)
                    {
                        // The enemy turns a tenth of the remaining angle each frame, so it turns 9
                        // degrees when it is 90 degrees off.
                        Rotation += Math.Math.AngleBetweenVectors(Math.Math.VectorFromAngle(Rotation), pathDirection) * 0.1f;
                        Vector2 direction = Vector2.Normalize(Math.Math.VectorFromAngle(Rotation));
                        // The step is Speed times the smaller of the projection's length and the
                        // remaining distance, so steps shrink near the waypoint. Movement happens
                        // per Update call and is not scaled by updateTime.
                        float acceleration = System.Math.Min(Math.Math.ProjectVector(direction, pathDirection).Length(), pathDirection.Length());
                        Position += direction * Speed * acceleration;
                    }
                }
            }

            base.Update(updateTime, gameTimeScale);
        }
        public override bool HandleMessage(Telegram msg)
        {
            return this.StateMachine.HandleMessage(msg);
        }
        public override void OnRemoveFromObjectManager()
        {
            // Lets the current state undo its effects on removal; Sheer.Exit, for instance, clears
            // IsAlerted.
            this.StateMachine.CurrentState.Exit(this);
        }
        /// <summary>
        /// Returns a copy of the route holding the nearest waypoint reachable without a block.
        /// Failing that, it returns the route with the nearest waypoint overall, or an empty list
        /// when no route has waypoints.
        /// </summary>
        public List<Vector2> GetClosestRoute()
        {
            int closestNonBlockedRouteIndex;
            int closestNonBlockedWaypointIndex;
            int closestRouteIndex;
            int closestWaypointIndex;

            GetClosestRouteInfo(out closestNonBlockedRouteIndex, out closestNonBlockedWaypointIndex, out closestRouteIndex, out closestWaypointIndex);
            if(closestNonBlockedRouteIndex >= 0)
                return new List<Vector2>(Routes[closestNonBlockedRouteIndex]);
            if (closestRouteIndex >= 0)
                return new List<Vector2>(Routes[closestRouteIndex]);
            else
                return new List<Vector2>();
        }
        public void GetClosestRouteInfo(out int closestNonBlockedRouteIndex, out int closestNonBlockedWaypointIndex, out int closestRouteIndex, out int closestWaypointIndex)
        {
            closestNonBlockedRouteIndex = -1;
            closestRouteIndex = -1;
            float closestNonBlockedDistance = float.MaxValue;
            closestNonBlockedWaypointIndex = -1;
            float closestDistance = float.MaxValue;
            // This starts at 0 rather than -1, so with no waypoints the route index is -1 while
            // the waypoint index is 0.
            closestWaypointIndex = 0;
            for (int r = 0; r < Routes.Count; r++)
            {
                for (int i = 0; i < Routes[r].Count; i++)
                {
                    float distance = Vector2.Distance(Position, Routes[r][i]);
                    // IsBlocked is asked only for waypoints nearer than the best unblocked one
                    // found so far.
                    if (distance < closestNonBlockedDistance && !PathManager.IsBlocked(Position, Routes[r][i]))
                    {
                        closestNonBlockedDistance = distance;
                        closestNonBlockedWaypointIndex = i;
                        closestNonBlockedRouteIndex = r;                            
                    }
                    if (distance < closestDistance)
                    {
                        closestDistance = distance;
                        closestWaypointIndex = i;
                        closestRouteIndex = r;
                    }
                }
            }
        }
        public List<Vector2> GetRandomRoute()
        {
            List<Vector2> route = new List<Vector2>(Routes[Microbes.Random.Next(Routes.Count)]);
            // Half the time the copy is reversed, so the route is walked backwards.
            bool reverse = Microbes.Random.Next(2) == 0 ? false : true;
            if (reverse)
                route.Reverse();
            return route;
        }
        /// <summary>
        /// Appends the whole Route, first waypoint included, to the existing Path without clearing
        /// it or pathfinding. A random route is picked when none is set.
        /// </summary>
        public void RestartRoute()
        {
            if (Route == null || Route.Count == 0)
                Route = GetRandomRoute();
            FollowingRoute = true;
            for (int i = 0; i < Route.Count; i++)
            {
                Path.Enqueue(Route[i]);
            }
        }
        /// <summary>
        /// Teleports to the route's first waypoint, queues the rest and faces the second waypoint.
        /// A null or empty route just leaves Path cleared.
        /// </summary>
        public void StartRoute(List<Vector2> route)
        {
            Path.Clear();
            Route = route;
            if (route != null && route.Count > 0)
            {
                FollowingRoute = true;
                Position = route[0];
                for (int i = 1; i < route.Count; i++)
                {
                    Path.Enqueue(route[i]);
                }
                if (route.Count >= 2)
                {
                    Vector2 direction = route[1] - route[0];
                    direction.Normalize();
                    this.Rotation = Math.Math.AngleFromVector(direction);
                }
            }
        }
        /// <summary>
        /// Rejoins Route at its nearest unblocked waypoint by queuing straight from it. If every
        /// waypoint is blocked, it pathfinds to the nearest waypoint and queues the rest.
        /// </summary>
        public void ResumeRoute()
        {
            if (Route != null && Route.Count > 0)
            {
                float closestNonBlockedDistance = float.MaxValue;
                int firstNonBlockedIndex = -1;
                float closestDistance = float.MaxValue;
                int closestWaypointIndex = 0;
                for (int i = 0; i < Route.Count; i++)
                {
                    float distance = Vector2.Distance(Position, Route[i]);
                    if (distance < closestNonBlockedDistance && !PathManager.IsBlocked(Position, Route[i]))
                    {
                        closestNonBlockedDistance = distance;
                        firstNonBlockedIndex = i;
                    }
                    if (distance < closestDistance)
                    {
                        closestDistance = distance;
                        closestWaypointIndex = i;
                    }
                }
                if (firstNonBlockedIndex >= 0)
                {
                    FollowingRoute = true;
                    Path.Clear();
                    for (int i = firstNonBlockedIndex; i < Route.Count; i++)
                    {
                        Path.Enqueue(Route[i]);
                    }
                }
                else
                {
                    Vector2 atPosition = Route[closestWaypointIndex];
                    FollowingRoute = true;
                    // Path is replaced by the pathfinding result, so its old contents are dropped
                    // here as well.
                    Path = PathManager.Path(Position, atPosition, CollisionCircle.Radius, false);
                    for (int i = closestWaypointIndex + 1; i < Route.Count; i++)
                    {
                        Path.Enqueue(Route[i]);
                    }
                }
            }
        }
    }
}

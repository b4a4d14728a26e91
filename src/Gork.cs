/*
 * This is the player microbe. It moves by accumulated forces with a clamped, damped velocity and
 * turns toward its heading at a limited rate. It grows and shrinks by area that is eaten or lost,
 * and it holds timed power-ups that change its own speed, scale and spit range, or change the
 * enemies present. Each Update ticks the power-up timers, runs the state machine when the
 * Regulator allows, moves, collects at most one power-up, then handles eating and injury against
 * enemies and rebuilds the threat ring that Draw shows. Scale is shared by AddArea, the size
 * power-ups and both circles, and each circle recomputes its radius from Scale on every read.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selvavan.Math;

namespace Selvavan.Microbes
{
    public class Gork : AnimatedSprite, IHaveCollisionCircle
    {

#region Constants

        public enum ThreatStatus { Green, Yellow, Red };
        /// <summary>
        /// These are fractions of the sprite's half-width used as circle radii. With Size.X 100 and
        /// Scale 1, the collision radius is 37.5 and the eating radius is 45.
        /// </summary>
        public const float COLLISION_CIRCLE_SIZE = 3f / 4f;
        public const float EATING_CIRCLE_SIZE = 9f / 10f;
        private const int THREAT_DIVISIONS = 18;
        private const float DEFAULT_SPIT_RANGE = 300;

        /// <summary>
        /// These are the radii at Scale 1, fixed at construction from Size.X. The circle getters
        /// multiply them by the current Scale.
        /// </summary>
        private readonly float _baseEatingCircleSize;
        private readonly float _baseCollisionCircleSize;
        /// <summary>
        /// This array is indexed by (int)ThreatStatus. Slot 0 (Green) stays null because Draw skips
        /// green sectors before it reads a texture.
        /// </summary>
        private readonly Texture2D[] _threatTexures;

#endregion Constants

#region Fields

        /// <summary>
        /// SetHeading sets this target angle from the velocity, and AdjustHeading turns Rotation
        /// toward it gradually.
        /// </summary>
        private float _desiredHeading;
        private Vector2 _linearVelocity;
        private Vector2 _forces = Vector2.Zero;

        private float _invinciblePowerUpTime;
        private float _speedPlus25PercentPowerUpTime;
        private float _enemiesImmobilePowerUpTime;
        private float _superSizePowerUpTime;
        private float _spitRangeIncreased25PercentPowerUpTime;
        private float _enemyAggressionReduced25PercentPowerUpTime;
        private float _enemySpeedMinus25PercentPowerUpTime;
        private float _stealth100PercentPowerUpTime;
        private float _stealthPlus50PercentPowerUpTime;

        /// <summary>
        /// Each Increment field records how much its pickups added, so expiry can subtract exactly
        /// that amount. For the enemy effects, it records how many stacked pickups to undo.
        /// </summary>
        private float _superSizeIncrement;
        private float _speedPlus25PercentIncrement;
        private float _spitRangeIncreased25PercentIncrement;
        private float _enemyAggressionReduced25PercentIncrement;
        private float _enemySpeedMinus25PercentIncrement;
        private float _stealth100PercentIncrement;
        private float _stealthPlus50PercentIncrement;

        private PlayerIndex _controllingPlayer;

        private static Level _levelSpitUnlocked = Level.Overflow;

        private float _spitMultiplier;

        private Circle _collisionCircle;
        private Circle _eatingCircle;

#endregion Fields

#region Constructors

        public Gork(Vector2 position, string name, float rotation, float scale) :
            base(position, rotation, scale)
        {
            Name = name;
            SpeedFactor = 1;
            _spitMultiplier = 1;
            LinearVelocity = Vector2.Zero;
            StateMachine = new StateMachine<Gork>(this);
            StateMachine.SetGlobalState(MicrobeGlobalState.Instance);
            StateMachine.SetCurrentState(MicrobeIdleState.Instance);
            StateMachine.CurrentState.Enter(this);
            _baseCollisionCircleSize = Size.X * 0.5f * COLLISION_CIRCLE_SIZE;
            _baseEatingCircleSize = Size.X * 0.5f * EATING_CIRCLE_SIZE;
            // The circles are created once. Their getters overwrite position and radius on every
            // read, so these starting values matter only until the first read.
            CollisionCircle = new Circle(position, _baseCollisionCircleSize * Scale);
            EatingCircle = new Circle(position, _baseEatingCircleSize * Scale);
            Regulator = new Regulator(10);
            _threatTexures = new Texture2D[3];
            _threatTexures[0] = null;
            _threatTexures[1] = Microbes.Instance.Content.Load<Texture2D>("Textures/ThreatIndicator/Yellow");
            _threatTexures[2] = Microbes.Instance.Content.Load<Texture2D>("Textures/ThreatIndicator/Red");
            // The ring has eighteen sectors of 20 degrees each around the Gork, and Update
            // rebuilds it every frame.
            ThreatSectors = new ThreatStatus[THREAT_DIVISIONS];
        }

#endregion Constructors

#region Properties
        public ThreatStatus[] ThreatSectors { get; private set; }
        public int TargetLockLength { get; set; }
        public Vector2 Destination { get; set; }
        public override float EffectiveSize { get { return EatingCircle.Area; } }
        public float SpeedFactor { get; set; }
        // Power Up - Make enemies immobile for 10 seconds
        public bool EnemiesImmobilePowerUpActive
        {
            get { return _enemiesImmobilePowerUpTime > 0; }
            // Setting true restarts the timer at 10 instead of adding to it, unlike the stacking
            // power-ups below.
            set { _enemiesImmobilePowerUpTime = value ? 10 : 0; }
        }
        public float EnemiesImmobilePowerUpTime
        {
            get { return _enemiesImmobilePowerUpTime; }
        }
        // Power Up - Increase speed 25%
		public bool SpeedPlus25PercentPowerUpActive
		{
			get { return _speedPlus25PercentPowerUpTime > 0; }
			set
			{
			    if (value)
			    {
			        // Each pickup adds 10 seconds and 25% of the current factor. From 1.0 the
			        // first pickup gives 1.25 (increment 0.25) and a second gives 1.5625
			        // (increment 0.5625). Expiry subtracts 0.5625 and returns the factor to 1.0.
			        _speedPlus25PercentPowerUpTime += 10f;
			        _speedPlus25PercentIncrement += SpeedFactor * 0.25f;
			        SpeedFactor += SpeedFactor * 0.25f;
			    }
			    else
			    {
			        _speedPlus25PercentPowerUpTime = 0;
			        SpeedFactor -= _speedPlus25PercentIncrement;
                    _speedPlus25PercentIncrement = 0;
			    }
			}
		}
        public float SpeedPlus25PercentPowerUpTime
        {
            get { return _speedPlus25PercentPowerUpTime; }
        }
        // Power Up - Double scale
		public bool SuperSizePowerUpActive
        {
			get { return _superSizePowerUpTime > 0; }
			set
			{
			    if (value)
			    {
			        // Each pickup doubles the current Scale and records what was added: 1 becomes
			        // 2 (increment 1), then 2 becomes 4 (increment 3). Expiry subtracts only that
			        // total, so area eaten in between stays. For example, Scale 1 doubled to 2 and
			        // grown to 2.5 drops to 1.5.
			        _superSizePowerUpTime += 10f;
			        _superSizeIncrement += Scale;
                    Scale += Scale;
			    }
			    else
			    {
			        _superSizePowerUpTime = 0;
			        Scale -= _superSizeIncrement;
                    _superSizeIncrement = 0;
			    }
			}
		}
        public float SuperSizePowerUpTime
        {
            get { return _superSizePowerUpTime; }
        }


        // Power Up - Unlimited Spit
        public bool InfiniteSpit { get; set; }
        // Power Up - Spitter Mutation Unlocked
        public bool GorkCanSpit
        {
            // Spitting is unlocked when the level being played is at or past the saved unlock
            // level, so the unlock lives in the save data and not in this object.
            get { return GameplayScreen.CurrentLevel >= (Level)Microbes.CurrentSaveData.LevelSpitUnlocked; }
            set
            {
                if (value)
                {
                    // Min keeps the earliest level at which spitting was unlocked. Setting false
                    // changes nothing.
                    Microbes.CurrentSaveData.LevelSpitUnlocked = System.Math.Min((int)GameplayScreen.CurrentLevel, Microbes.CurrentSaveData.LevelSpitUnlocked);
                }
            }
        }
        // Power Up - Spit Range Increased
		public bool SpitRangeIncreased25PercentPowerUpActive
        {
			get { return _spitRangeIncreased25PercentPowerUpTime > 0; }
			set
            {
			    if (value)
			    {
			        _spitRangeIncreased25PercentPowerUpTime += 10f;
			        // Each pickup adds the current multiplier to itself, which doubles it: 1
			        // becomes 2 (increment 1), then 2 becomes 4 (increment 3). Expiry subtracts
			        // the total and returns the multiplier to 1, and SpitRange goes 300, then 600,
			        // then 1200.
			        _spitRangeIncreased25PercentIncrement += _spitMultiplier * 1f;
			        _spitMultiplier += _spitMultiplier * 1f;
			    }
			    else
			    {
			        _spitRangeIncreased25PercentPowerUpTime = 0;
			        _spitMultiplier -= _spitRangeIncreased25PercentIncrement;
                    _spitRangeIncreased25PercentIncrement = 0;
			    }
			}
		}
        public float SpitRangeIncreased25PercentPowerUpTime
        {
            get { return _spitRangeIncreased25PercentPowerUpTime; }
        }
        public float SpitMultiplier
        {
            get { return _spitMultiplier; }
        }
        public float SpitRange
        {
            get { return DEFAULT_SPIT_RANGE * _spitMultiplier; }
        }
        public Level LevelSpitUnlocked
        {
            get { return _levelSpitUnlocked; }
        }
        
        // Power Up - Invincible
        public bool InvinciblePowerUpActive
        {
            get { return _invinciblePowerUpTime > 0; }
            set { _invinciblePowerUpTime = value ? 10 : 0; }
        }
        public float InvinciblePowerUpTime
        {
            get { return _invinciblePowerUpTime; }
        }
        // Power Up - Stealth +50%
		public bool StealthPlus50PercentPowerUpActive
        {
			get { return _stealthPlus50PercentPowerUpTime > 0; }
			set
            {
			    if (value)
			    {
			        // Repeat pickups add time and halve the vision of every enemy present now. Expiry
			        // undoes every halving and clears the count.
			        _stealthPlus50PercentPowerUpTime += 10f;
			        _stealthPlus50PercentIncrement++;

			        List<IGameObject> enemies = Microbes.ObjectManager.FindObjects(ObjectType.Enemy);
			        foreach (IGameObject gameObject in enemies)
			        {
			            Enemy enemy = gameObject as Enemy;
			            if (enemy != null)
			            {
			                // Both radii are read scaled by the enemy's Scale but stored per unit of
			                // Scale, so the scale is taken out again before storing.
			                enemy.VisionRadius = enemy.VisionRadius / enemy.Scale / 2f;
			                enemy.VisionRadiusSquared = enemy.VisionRadius*enemy.VisionRadius / (enemy.Scale*enemy.Scale);
			            }
			        }

			    }
			    else
			    {
			        _stealthPlus50PercentPowerUpTime = 0;

                    List<IGameObject> enemies = Microbes.ObjectManager.FindObjects(ObjectType.Enemy);
                    foreach (IGameObject gameObject in enemies)
                    {
                        Enemy enemy = gameObject as Enemy;
                        if (enemy != null)
                        {
                            // Expiry multiplies the unscaled radius by 2 to the power of the
                            // pickup count, which reverses every halving. After two pickups the
                            // factor is 4.
                            enemy.VisionRadius = enemy.VisionRadius / enemy.Scale * (float)System.Math.Pow(2, _stealthPlus50PercentIncrement);
                            enemy.VisionRadiusSquared = enemy.VisionRadius * enemy.VisionRadius / (enemy.Scale * enemy.Scale);
                        }
                    }
			        _stealthPlus50PercentIncrement = 0;
			    }
			}
		}
        public float StealthPlus50PercentPowerUpTime
        {
            get { return _stealthPlus50PercentPowerUpTime; }
        }
        public float StealthPlus50PercentIncrement
        {
            // This is the fraction of enemy vision removed by the stacked pickups: 0 with none,
            // 0.5 after one and 0.75 after two.
            get { return 1 - (float)System.Math.Pow(0.5, _stealthPlus50PercentIncrement); }
        }
        // Power Up - Stealth +100%
        public bool Stealth100PercentPowerUpActive
        {
            get { return _stealth100PercentPowerUpTime > 0; }
            set
            {
                if (value)
                {
                    // Only the timer changes here, and this power-up touches no enemy values.
                    _stealth100PercentPowerUpTime += 10f;
                }
                else
                {
                    _stealth100PercentPowerUpTime = 0;
                }
            }
        }
        public float Stealth100PercentPowerUpTime
        {
            get { return _stealth100PercentPowerUpTime; }
        }
        // Power Up - Enemy Aggression Reduced 25%
		public bool EnemyAggressionReduced25PercentPowerUpActive
        {
			get { return _enemyAggressionReduced25PercentPowerUpTime > 0; }
			set
            {
			    if (value)
			    {
			        _enemyAggressionReduced25PercentPowerUpTime += 10f;
			        // Only enemies that exist now are scaled. Expiry undoes every stacked 3/4 for
			        // the enemies that exist then, and clears the count.
			        _enemyAggressionReduced25PercentIncrement++;

                    List<IGameObject> enemies = Microbes.ObjectManager.FindObjects(ObjectType.Enemy);
                    foreach (IGameObject gameObject in enemies)
                    {
                        Enemy enemy = gameObject as Enemy;
			            if (enemy != null)
			            {
                            enemy.AggressionFactor *= 3/4f;
                        }
                    }
			    }
			    else
			    {
			        _enemyAggressionReduced25PercentPowerUpTime = 0;

                    List<IGameObject> enemies = Microbes.ObjectManager.FindObjects(ObjectType.Enemy);
                    foreach (IGameObject gameObject in enemies)
                    {
                        Enemy enemy = gameObject as Enemy;
                        if (enemy != null)
                        {
                            // The divisor is 0.75^n, so two pickups give 0.5625, and dividing
                            // 0.5625 by it gives 1 again. The count is cleared only after this
                            // loop, because the divisor reads it.
                            enemy.AggressionFactor /= EnemyAggressionReduced25PercentIncrement;
                        }
                    }
			        _enemyAggressionReduced25PercentIncrement = 0;
			    }
			}
		}
        public float EnemyAggressionReduced25PercentPowerUpTime
        {
            get { return _enemyAggressionReduced25PercentPowerUpTime; }
        }
        public float EnemyAggressionReduced25PercentIncrement
        {
            get { return (float)System.Math.Pow(0.75, _enemyAggressionReduced25PercentIncrement); }
        }
        // Power Up - Enemy Speed -25%
		public bool EnemySpeedMinus25PercentPowerUpActive
        {
			get { return _enemySpeedMinus25PercentPowerUpTime > 0; }
			set
            {
			    if (value)
			    {
			        _enemySpeedMinus25PercentPowerUpTime += 10f;
			        _enemySpeedMinus25PercentIncrement++;

			        List<IGameObject> enemies = Microbes.ObjectManager.FindObjects(ObjectType.Enemy);
			        foreach (IGameObject gameObject in enemies)
			        {
			            Enemy enemy = gameObject as Enemy;
			            if (enemy != null)
			            {
			                // Stacking works as it does for aggression. Each pickup multiplies the
			                // Speed of each current enemy by 3/4, and expiry divides by 0.75^n
			                // before the count is cleared.
			                enemy.Speed *= 3/4f;
			            }
			        }
			    }
			    else
			    {
			        _enemySpeedMinus25PercentPowerUpTime = 0;

                    List<IGameObject> enemies = Microbes.ObjectManager.FindObjects(ObjectType.Enemy);
                    foreach (IGameObject gameObject in enemies)
                    {
                        Enemy enemy = gameObject as Enemy;
                        if (enemy != null)
                        {
                            enemy.Speed /= EnemySpeedMinus25PercentIncrement;
                        }
                    }
			        _enemySpeedMinus25PercentIncrement = 0;
			    }
			}
        }
        public float EnemySpeedMinus25PercentPowerUpTime
        {
            get { return _enemySpeedMinus25PercentPowerUpTime; }
        }
        public float EnemySpeedMinus25PercentIncrement
        {
            get { return (float)System.Math.Pow(0.75, _enemySpeedMinus25PercentIncrement); }
        }
        public Regulator Regulator { get; protected set; }
        public StateMachine<Gork> StateMachine { get; protected set; }
        /// <summary>
        /// The speed cap is in position units per update, because Update adds LinearVelocity to
        /// Position without scaling by elapsed time. Scale 2 with SpeedFactor 1.25 caps at 12.5.
        /// </summary>
        public float MaximumVelocity { get { return Scale*5f*SpeedFactor; } }
        /// <summary>
        /// Velocity is multiplied by this value each update, so 0.9 removes 10% of the speed per
        /// update. Because it reuses EATING_CIRCLE_SIZE, changing that constant also changes
        /// damping.
        /// </summary>
        public float DampingFactor { get { return EATING_CIRCLE_SIZE; } }
        public Vector2 LinearVelocity
        {
            get { return _linearVelocity; }
            set { _linearVelocity = value; }
        }
        public Circle CollisionCircle
        {
            get
            {
                // Position and radius are refreshed on each read, so the circle follows movement
                // and Scale changes. Callers get the same Circle object every time.
                _collisionCircle.Position = Position;
                _collisionCircle.Radius = _baseCollisionCircleSize*Scale;
                return _collisionCircle;
            }
            private set
            {
                _collisionCircle = value;
            }
        }
        public Circle EatingCircle
        {
            get
            {
                _eatingCircle.Position = Position;
                _eatingCircle.Radius = _baseEatingCircleSize*Scale;
                return _eatingCircle;
            }
            private set
            {
                _eatingCircle = value;
            }
        }
        public float Radius { get { return CollisionCircle.Radius; } }
#endregion Properties

#region Methods


        public override bool HandleMessage(Telegram msg)
        {
            return StateMachine.HandleMessage(msg);
        }
        /// <summary>
        /// Adds (or, with a negative value, removes) area by treating the sprite as a disc. Stops
        /// growing once past the maximum player size, but can still shrink.
        /// </summary>
        public void AddArea(float area)
        {
            // Growth is refused once Scale already exceeds the maximum. The check runs before the
            // area is added, so one large meal can still push Scale past the maximum. Negative
            // area is never refused.
            if (area > 0 && Scale > GameplayScreen.MaximumPlayerSize)
            {
                return;
            }

            // The sprite is treated as a disc of radius Size.X/2 × Scale, so its area is
            // π·Size.X²·Scale²/4, and solving for the new Scale gives this formula. With Size.X
            // 100 and Scale 1, adding 7854 (the disc's own area) gives √2 ≈ 1.414.
            Scale = (float)System.Math.Sqrt(Scale*Scale + 4*(area/(Size.X*Size.X*MathHelper.Pi)));
            // A loss larger than the current area makes the root NaN, which is clamped to 0.1.
            // That value is below the 0.2 that Update treats as death.
            if (float.IsNaN(Scale) || Scale < 0.1f)
                Scale = 0.1f;
            CollisionCircle.Radius = CellWidth*0.5f*Scale*COLLISION_CIRCLE_SIZE;
            EatingCircle.Radius = CellWidth*0.5f*Scale*EATING_CIRCLE_SIZE;
        }
        public bool CollectPowerUp(PowerUpType type)
        {
            // With speech off, one generic sound plays for every type. With speech on, each case
            // plays its own spoken cue instead.
            if (!Microbes.Options.UseSpeech)
                Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.PowerUp);
            switch (type)
            {
                case PowerUpType.EnemiesImmobile:
                    if (Microbes.Options.UseSpeech)
                        Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.EnemiesImmobile);
                    EnemiesImmobilePowerUpActive = true;
                    break;
                case PowerUpType.SpeedPlus25Percent:
                    if (Microbes.Options.UseSpeech)
                        Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.SpeedPlus25Percent);
                    SpeedPlus25PercentPowerUpActive = true;
                    break;
                case PowerUpType.SizePlus10Percent:
                    if (Microbes.Options.UseSpeech)
                        Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.SizePlus10Percent);
                    // This is a permanent 10% scale increase with no timer and no maximum-size
                    // check, unlike AddArea.
                    Scale *= 1.1f;
                    break;
                case PowerUpType.SpitRangeIncreased25Percent:
                    if (Microbes.Options.UseSpeech)
                        Microbes.AudioManager.PlaySoundEffect(GorkCanSpit ? AudioManager.SoundEffectKeys.SpitRangeIncreased25Percent : AudioManager.SoundEffectKeys.GorkNoFurther);
                    if (GorkCanSpit)
                        SpitRangeIncreased25PercentPowerUpActive = true;
                    break;
                case PowerUpType.SuperSized:
                    if (Microbes.Options.UseSpeech)
                        Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.SuperSized);
                    SuperSizePowerUpActive = true;
				    break;
                case PowerUpType.StealthPlus50Percent:
                    if (Microbes.Options.UseSpeech)
                        Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.StealthPlus50Percent);
                    StealthPlus50PercentPowerUpActive = true;
                    break;
                case PowerUpType.Stealth100Percent:
                    if (Microbes.Options.UseSpeech)
                        Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.Stealth100Percent);
				    Stealth100PercentPowerUpActive = true;
				    break;
                case PowerUpType.EnemyAggressionReduced25Percent:
                    if (Microbes.Options.UseSpeech)
                        Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.EnemyAggressionReduced25Percent);
                    EnemyAggressionReduced25PercentPowerUpActive = true;
                    break;
                case PowerUpType.EnemySpeedMinus25Percent:
                    if (Microbes.Options.UseSpeech)
                        Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.EnemySpeedMinus25Percent);
                    EnemySpeedMinus25PercentPowerUpActive = true;
                    break;
                case PowerUpType.Invincible:
                    if (Microbes.Options.UseSpeech)
                        Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.Invincible);
                    InvinciblePowerUpActive = true;
				    break;
                case PowerUpType.SpitterMutationUnlocked:
                    if (Microbes.Options.UseSpeech)
                        Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.SpitterMutationUnlocked);
                    GorkCanSpit = true;
                    break;
            }
            // It returns true for every type, including types that no case handles.
            return true;
        }
        public override void Update(TimeSpan updateTime, float gameTimeScale)
        {
            // Timers count down in game-scaled seconds, so a smaller gameTimeScale also stretches
            // how long a power-up lasts.
            float timeThisUpdate = (float)updateTime.TotalSeconds * gameTimeScale;
            if (_invinciblePowerUpTime > 0)
            {
                _invinciblePowerUpTime -= timeThisUpdate;
                if (_invinciblePowerUpTime <= 0)
                {
                    // Each expiry goes through the property setter with false, which undoes that
                    // power-up's effects. Writing zero straight to the timer field would leave the
                    // effects applied.
                    InvinciblePowerUpActive = false;
                }
            }
            if (_enemiesImmobilePowerUpTime > 0)
            {
                _enemiesImmobilePowerUpTime -= timeThisUpdate;
                if (_enemiesImmobilePowerUpTime <= 0)
                {
                    EnemiesImmobilePowerUpActive = false;
                }
            }
            if (_superSizePowerUpTime > 0)
            {
                _superSizePowerUpTime -= timeThisUpdate;
                if (_superSizePowerUpTime <= 0)
                {
                    SuperSizePowerUpActive = false;
                }
            }
            if (_speedPlus25PercentPowerUpTime > 0)
            {
                _speedPlus25PercentPowerUpTime -= timeThisUpdate;
                if (_speedPlus25PercentPowerUpTime <= 0)
                {
                    SpeedPlus25PercentPowerUpActive = false;
                }
            }
            if (_spitRangeIncreased25PercentPowerUpTime > 0)
            {
                _spitRangeIncreased25PercentPowerUpTime -= timeThisUpdate;
                if (_spitRangeIncreased25PercentPowerUpTime <= 0)
                {
                    SpitRangeIncreased25PercentPowerUpActive = false;
                }
            }
            if (_stealthPlus50PercentPowerUpTime > 0)
            {
                _stealthPlus50PercentPowerUpTime -= timeThisUpdate;
                if (_stealthPlus50PercentPowerUpTime <= 0)
                {
                    StealthPlus50PercentPowerUpActive = false;
                }
            }
            if (_stealth100PercentPowerUpTime > 0)
            {
                _stealth100PercentPowerUpTime -= timeThisUpdate;
                if (_stealth100PercentPowerUpTime <= 0)
                {
                    Stealth100PercentPowerUpActive = false;
                }
            }
            if (_enemyAggressionReduced25PercentPowerUpTime > 0)
            {
                _enemyAggressionReduced25PercentPowerUpTime -= timeThisUpdate;
                if (_enemyAggressionReduced25PercentPowerUpTime <= 0)
                {
                    EnemyAggressionReduced25PercentPowerUpActive = false;
                }
            }
            if (_enemySpeedMinus25PercentPowerUpTime > 0)
            {
                _enemySpeedMinus25PercentPowerUpTime -= timeThisUpdate;
                if (_enemySpeedMinus25PercentPowerUpTime <= 0)
                {
                    EnemySpeedMinus25PercentPowerUpActive = false;
                }
            }

            // The state machine runs only on updates the Regulator allows, while timers, motion
            // and collisions run on every update.
            if (Regulator.IsReady)
                StateMachine.Update();
            // Death is checked before this update's eating and injury. MarkedForDeath does not
            // stop the rest of Update from running.
            if (float.IsNaN(Scale) || Scale <= 0.2f)
            {
                Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.GorkDie);
                StatisticsManager.AddMassEatenByEnemies(CollisionCircle.Area);
                MarkedForDeath = true;
            }

            // Forces from AddForce accumulate between updates, are applied once here, and are then
            // cleared.
            _linearVelocity += _forces;
	        _forces = Vector2.Zero;
            // The clamp keeps the direction and cuts the length to MaximumVelocity.
            if (_linearVelocity.Length() > MaximumVelocity)
            {
                _linearVelocity.Normalize();
                _linearVelocity *= MaximumVelocity;
            }
            Position += LinearVelocity;
            LinearVelocity *= DampingFactor;
            // Below a squared speed of 0.1 (about 0.32 units per update), velocity snaps to zero
            // and the heading is left unchanged. A stopped Gork therefore keeps facing its last
            // direction.
            if (LinearVelocity.LengthSquared() < 0.1f)
            {
                _linearVelocity = Vector2.Zero;
            }
            else
            {
                SetHeading();
	        }
            
            // Adjust Heading
            AdjustHeading();

            // Check for Power Up Collisions
            List<IGameObject> powerUps = Microbes.ObjectManager.FindObjects(ObjectType.PowerUp);
            // At most one power-up is collected per update, because the loop breaks after the
            // first visible one that overlaps.
            foreach (IGameObject gameObject in powerUps)
            {
                PowerUp powerUp = gameObject as PowerUp;
                if (powerUp != null && powerUp.Visible && Overlaps(powerUp))
                {
                    CollectPowerUp(powerUp.PowerUpType);
                    // A RespawnTime of 0 removes the power-up for good. Any other value keeps the
                    // object and calls PrepareToRespawn on it.
                    if (powerUp.RespawnTime == 0)
                        Microbes.ObjectManager.RemoveObject(gameObject);
                    else
                        powerUp.PrepareToRespawn();
                    StatisticsManager.CollectPowerUp();
                    break;
                }
            }

            // Check Destroy Gork, Threat Sector,  and find Threat Direction
            for (int i = 0; i < ThreatSectors.Length; i++)
            {
                // Every sector starts green each update, so only enemies present in this update
                // color the ring.
                ThreatSectors[i] = ThreatStatus.Green;
            }
            List<IGameObject> enemies = Microbes.ObjectManager.FindObjects(ObjectType.Enemy);
            // In the training level, once no enemies remain, BarrierManager.Purge is called on
            // every update.
            if (enemies.Count == 0 && GameplayScreen.CurrentLevel == Level.L0Training)
            {
                Microbes.BarrierManager.Purge();
            }
            foreach (IGameObject gameObject in enemies)
            {
                Enemy enemy = gameObject as Enemy;
                if (enemy != null)
                {
                    // The two eating circles are compared, and a positive overlap means contact.
                    // The larger EffectiveSize, which is the eating-circle area, decides who eats.
                    float overlap = enemy.EatingCircle.Overlap(EatingCircle);
                    if (overlap > 0)
                    {
                        // A tie in EffectiveSize, or an enemy with GorkCanEatMe false, falls
                        // through to the injury branch.
                        if ((enemy.EffectiveSize < this.EffectiveSize) && enemy.GorkCanEatMe)
                        {
                            Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.GorkEat);
                            Microbes.ObjectManager.AddObject(new EnemyPuff(enemy.Position, enemy.Rotation, enemy.Scale));
                            // The area gained shrinks with difficulty: half the enemy's eating
                            // area at Difficulty 0, a quarter at 1 and a sixth at 2. The four
                            // listed types give a further fiftieth of that.
                            float area = enemy.EatingCircle.Area / (2 + 2 * Microbes.Options.Difficulty);
                            if (enemy.EnemyType == EnemyType.L9Civilian || enemy.EnemyType == EnemyType.L9Scientist || 
                                enemy.EnemyType == EnemyType.L11SoldierRoaming || enemy.EnemyType == EnemyType.L11SoldierStationary)
                                area /= 50f;
                            AddArea(area);
                            StatisticsManager.AddMassEaten(area);
                            StatisticsManager.AddEnemyDestroyed();
                            if ((enemy.ObjectType & ObjectType.Scientist) == ObjectType.Scientist)
                                StatisticsManager.EatScientist();
                            // On this level, roaming soldiers are not destroyed. Their path is
                            // cleared, and the same object moves to a randomly chosen corner of
                            // the level.
                            if (GameplayScreen.CurrentLevel == Level.L12Polygon && enemy.EnemyType == EnemyType.L11SoldierRoaming)
                            {
                                enemy.Path = null;
                                enemy.Position = new Vector2(
                                    Microbes.Random.NextDouble() < 0.5 ? 0 : GameplayScreen.LevelExtents.X,
                                    Microbes.Random.NextDouble() < 0.5 ? 0 : GameplayScreen.LevelExtents.Y);
                            }
                            else
                            {
                                enemy.MarkedForDeath = true;
                            }
                        }
                        else if (!InvinciblePowerUpActive && enemy.CausesContactInjury)
                        {
                            // Injury needs an enemy that causes contact injury and no
                            // invincibility. The loss is the overlap times (4 + 2 × Difficulty),
                            // so an overlap of 10 at Difficulty 1 removes 60 area.
                            StateMachine.ChangeState(MicrobeInjuredState.Instance);
                            float areaLostToEnemies = overlap*(4 + 2*Microbes.Options.Difficulty);
                            AddArea(-areaLostToEnemies);
                            StatisticsManager.AddMassEatenByEnemies(areaLostToEnemies);
                            VibrationManager.SetBothVibrations(0.25f);
                        }
                    }
                    // Threat Sector
                    Vector2 threatDirection = enemy.Position - Position;
                    // The angle is truncated to whole degrees and shifted by 360 before the
                    // modulo, so -45 maps to 315. Integer division by 20 then gives sector 15,
                    // which is within 0..17.
                    int threatAngleInDegrees = ((int)MathHelper.ToDegrees(Math.Math.AngleFromVector(threatDirection)) + 360) % 360;
                    int threatAngleIndex = threatAngleInDegrees/(360/THREAT_DIVISIONS);

                    // Red Threats override Yellow / Green threats in a given index
                    if (ThreatSectors[threatAngleIndex] != ThreatStatus.Red)
                    {
                        ThreatSectors[threatAngleIndex] = ThreatStatus.Yellow;
                        if (enemy.IsAlerted)
                            ThreatSectors[threatAngleIndex] = ThreatStatus.Red;
                    }
                }
            }
            // Barrier collision is resolved after this update's movement and eating.
            Microbes.BarrierManager.Collide(this);

            base.Update(updateTime, gameTimeScale);
        }
        public void AddForce(Vector2 force)
        {
            // Forces are summed until the next Update applies and clears them, so several calls in
            // one update combine.
            _forces += force;
        }
        public bool Overlaps(PowerUp powerUp)
        {
            // This compares the distance between centres against the summed radii. It uses the
            // Gork's collision radius, not its larger eating radius, and exact touching does not
            // count.
            return Vector2.Distance(Position, powerUp.CollisionCircle.Position) < 
                Radius + powerUp.CollisionCircle.Radius; 
        }
        public override void Draw(GameTime gameTime, float scale, Vector2 position)
        {
            if (Microbes.Options.EnemyDirectionHint)
            {
                SpriteBatch spriteBatch = Microbes.ScreenManager.SpriteBatch;
                // Draw opens and closes its own Begin/End pair, so it must be called when that
                // SpriteBatch is not already between Begin and End.
                spriteBatch.Begin();
                for (int i = 0; i < THREAT_DIVISIONS; i++)
                {
                    if (ThreatSectors[i] == ThreatStatus.Green)
                        continue;
                    // Sector i is drawn at its starting angle, i × 20 degrees converted to
                    // radians. The texture's left-middle is the origin, so it extends outward from
                    // the Gork's screen position, scaled by 0.2 × Scale × the draw scale.
                    float angle = i*(360f/THREAT_DIVISIONS)*MathHelper.Pi/180;
                    Texture2D threatTexture = _threatTexures[(int)ThreatSectors[i]];
                    spriteBatch.Draw(threatTexture, position, null, Color.White, angle, new Vector2(0, threatTexture.Height / 2f), Scale * scale * 0.2f, SpriteEffects.None, 0);
                }
                spriteBatch.End();
            }
            base.Draw(gameTime, scale, position);
        }
#region SpitAttack
        public void Spit(PlayerIndex playerIndex)
        {
            // Without the unlock, the call does nothing.
            if (GorkCanSpit)
            {
                VibrationManager.SetLowFrequencyVibration(0.25f);
                Enemy enemy = FindClosestVisibleEnemy();
                Vector2 direction;
                float rotation;
                // With no target in range, the shot follows the current Rotation.
                if (enemy == null)
                {
                    rotation = Rotation;
                    direction = new Vector2((float) System.Math.Cos(Rotation), (float) System.Math.Sin(Rotation));
                }
                else
                {
                    direction = enemy.Position - Position;
                    direction.Normalize();
                    rotation = Math.Math.AngleFromVector(direction);
                }
                Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.GorkSpit);
                // The spit spawns on the edge of the collision circle along the aim direction. Its
                // speed is 8 times the multiplier, which is 16 after one range pickup.
                GorkSpit gorkSpit = new GorkSpit(Position + direction * Radius, rotation, Scale, enemy, direction, 8f*_spitMultiplier);
                Microbes.ObjectManager.AddObject(gorkSpit);
                // Each non-infinite spit costs 100 area through AddArea, which can shrink the Gork
                // toward the 0.2 death threshold.
                if (!InfiniteSpit)
                {
                    AddArea(-100);
                    StatisticsManager.AddMassEatenByEnemies(100);
                }
                StatisticsManager.Spit();
            }
        }
#endregion SpitAttack
        private Enemy FindClosestVisibleEnemy()
        {
            List<IGameObject> enemies = Microbes.ObjectManager.FindObjects(ObjectType.Enemy);
            float closestDistance = float.MaxValue;
            Enemy closestEnemy = null;
            foreach (IGameObject gameObject in enemies)
            {
                Enemy enemy = gameObject as Enemy;
                if (enemy != null)
                {
                    float distance = Vector2.Distance(Position, enemy.Position);
                    // A candidate must be strictly inside SpitRange and have a clear path
                    // according to PathManager.IsBlocked. When distances are equal, the earlier
                    // enemy is kept, and the method returns null when no enemy qualifies.
                    if (distance < SpitRange && distance < closestDistance && !PathManager.IsBlocked(Position, enemy.Position))
                    {
                        closestDistance = distance;
                        closestEnemy = enemy;
                    }
                }
            }
            return closestEnemy;
        }

        private void SetHeading()
        {
            if (LinearVelocity.LengthSquared() >= 0.1f)
                _desiredHeading = (float)System.Math.Atan2(LinearVelocity.Y, LinearVelocity.X);
        }
        private void AdjustHeading()
        {
            float difference = MathHelper.WrapAngle(_desiredHeading - Rotation);
            float magnitude = System.Math.Abs(difference);
            
            // The Gork turns at most 0.087 radians (about 5 degrees) per update, and within that
            // limit the heading snaps exactly. WrapAngle picks the shorter way: turning from -3.0
            // toward 3.0 gives a difference of about -0.28, so the Gork turns in the negative
            // direction.
            if (magnitude < 0.087f)
            {
                Rotation = _desiredHeading;
                return;
            }

            if (magnitude >= 0.087f)
                magnitude = 0.087f;
            float sign = System.Math.Sign(difference);
            // The result is wrapped again so Rotation stays within -π..π.
            Rotation = MathHelper.WrapAngle(Rotation + magnitude * sign);
        }
#endregion Methods
    }
}

/*
 * Runs one level of play as a screen and keeps level, camera and player state in static members
 * that other code reads. The level list holds the trial levels, with the rest appended outside
 * trial mode. StartLevel loads the entry for CurrentLevel and picks up its success evaluator and
 * the "player" object. Update shows a start screen, then steps the simulation until the evaluator
 * reports success or the player is marked for death, shows a completion screen, and on a later
 * Update calls EndLevel to restart, advance or roll credits. Draw derives zoom and camera from the
 * player and level bounds, then draws the scene and HUD.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Selvavan.Math;

namespace Selvavan.Microbes
{
    /// <summary>
    /// This screen implements the actual game logic. 
    /// </summary>
    internal class GameplayScreen : GameScreen
    {
        /// <summary>
        /// Display names indexed by the integer value of Level, so CurrentLevelName expects one
        /// entry per level in the same order as the level lists.
        /// </summary>
        private static readonly List<string> _levelNames;
        /// <summary>
        /// Levels playable in trial mode; each tuple holds the level content path, the song to play
        /// and the start message color.
        /// </summary>
        private static readonly List<Tuple<string, AudioManager.SongKeys, Color>> _trialModeLevelList;
        /// <summary>
        /// Levels appended after the trial ones once the full game is unlocked, which gives them
        /// indices 4 to 11.
        /// </summary>
        private static readonly List<Tuple<string, AudioManager.SongKeys, Color>> _additionalLevelList;
        private readonly Texture2D _directionIndicator;
        private readonly Texture2D _powerUpIcon;

        /// <summary>
        /// The list that StartLevel and EndLevel index; it is rebuilt from a copy of the trial list
        /// and extended by UnlockFullGame, so it holds 4 entries in trial mode and 12 otherwise.
        /// </summary>
        private static List<Tuple<string, AudioManager.SongKeys, Color>> _levelList;
        
        static GameplayScreen()
        {
            _levelNames = new List<string>
            {
                "Petri Dish",
                "Lab Table",
                "Lab Floor",
                "Security (West Wing)",
                "Security (East Wing)",
                "Experimental Farm",
                "Road",
                "Black Sea Bridge",
                "West Thotopolis",
                "East Thotopolis",
                "Park",
                "The Polygon",
            };

            _trialModeLevelList = new List<Tuple<string, AudioManager.SongKeys, Color>>
            {
                new Tuple<string, AudioManager.SongKeys, Color>("Levels/01-Petri", AudioManager.SongKeys.Ooze, Color.White),
                new Tuple<string, AudioManager.SongKeys, Color>("Levels/02-LabTable", AudioManager.SongKeys.Cyber, Color.White),
                new Tuple<string, AudioManager.SongKeys, Color>("Levels/03-LabFloor", AudioManager.SongKeys.Drifted, Color.White),
                new Tuple<string, AudioManager.SongKeys, Color>("Levels/04-Security1", AudioManager.SongKeys.Eternal, Color.White),
            };

            _additionalLevelList = new List<Tuple<string, AudioManager.SongKeys, Color>>
            {
                new Tuple<string, AudioManager.SongKeys, Color>("Levels/05-Security2", AudioManager.SongKeys.Ooze, Color.White),
                new Tuple<string, AudioManager.SongKeys, Color>("Levels/06-Farm", AudioManager.SongKeys.Cyber, Color.White),
                new Tuple<string, AudioManager.SongKeys, Color>("Levels/07-Road", AudioManager.SongKeys.Drifted, Color.White),
                new Tuple<string, AudioManager.SongKeys, Color>("Levels/08-Bridge", AudioManager.SongKeys.Eternal, Color.White),
                new Tuple<string, AudioManager.SongKeys, Color>("Levels/09-City1", AudioManager.SongKeys.Ooze, Color.White),
                new Tuple<string, AudioManager.SongKeys, Color>("Levels/10-City2", AudioManager.SongKeys.Cyber, Color.White),
                new Tuple<string, AudioManager.SongKeys, Color>("Levels/11-Park", AudioManager.SongKeys.Drifted, Color.White),
                new Tuple<string, AudioManager.SongKeys, Color>("Levels/12-Polygon", AudioManager.SongKeys.Eternal, Color.White),
            };

            _scale = 1.0f;
            _halfScreenSize = Vector2.Zero;
            _cameraOffset = Vector2.Zero;
            _cameraScale = 1.0f;
            _colinsOtherCameraScale = 1.0f;

            // Copying keeps AddRange in UnlockFullGame from ever growing _trialModeLevelList
            // itself.
            _levelList = new List<Tuple<string, AudioManager.SongKeys, Color>>(_trialModeLevelList);
            if (!IsTrialMode)
            {
                UnlockFullGame();
            }
            else
            {
                SetAvailableLevels();
            }
        }

        /// <summary>
        /// Starts at the level chosen in the level menu, or at the first level when none has been
        /// chosen.
        /// </summary>
        public GameplayScreen() : this(ChooseLevelMenuScreen.Level ?? Level.L01Petri)
        {
        }

        public GameplayScreen(Level level)
        {
            // These textures come from the game's main content manager rather than LevelContent,
            // so FlushContent unloading level content leaves them loaded.
            _directionIndicator = Microbes.Instance.Content.Load<Texture2D>("Textures/arrow");
            _powerUpIcon = Microbes.Instance.Content.Load<Texture2D>("Textures/PowerUps/Icon");

            TransitionOnTime = TimeSpan.FromSeconds(0.25);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            CurrentLevel = level;

            _scale = 1.0f;

            IsPaused = false;
            PlayerGork = null;
            // Statistics and paths are cleared before LoadContent calls StartLevel for this
            // screen.
            StatisticsManager.ResetLevelStats();
            PathManager.Purge();

            // Rebuilding from the trial copy means the trial state is read again for each new
            // screen, and the extra levels appended by the static constructor are not appended a
            // second time.
            _levelList = new List<Tuple<string, AudioManager.SongKeys, Color>>(_trialModeLevelList);
            if (!IsTrialMode)
            {
                UnlockFullGame();
            }

            // In trial mode this is the only call that sets LastAvailableLevel; when unlocked,
            // UnlockFullGame has already set it and repeating it gives the same value.
            SetAvailableLevels();
        }

        /// <summary>
        /// Update subtracts the elapsed game time each frame; once it drops below zero the player
        /// is marked for death.
        /// </summary>
        public static TimeSpan TimeRemaining
        {
            get; set;
        }

        /// <summary>
        /// Read from Guide on every access rather than cached.
        /// </summary>
        public static bool IsTrialMode
        {
            get
            {
                return Guide.IsTrialMode;
            }
        }

        /// <summary>
        /// Shared by all gameplay screens; LoadContent creates it once, and FlushContent and
        /// UnloadContent unload it between levels.
        /// </summary>
        public static ContentManager LevelContent
        {
            get;
            private set;
        }

        /// <summary>
        /// Size of the level in the units of object positions; Draw uses it for the minimum zoom
        /// and for clamping the camera.
        /// </summary>
        public static Vector2 LevelExtents
        {
            get; set;
        }

        public static Level CurrentLevel
        {
            get;
            private set;
        }

        /// <summary>
        /// Stored in the save data as an integer and cast to and from Level on each access.
        /// </summary>
        public static Level LastCompletedLevel
        {
            get
            {
                return (Level)Microbes.CurrentSaveData.HighestLevelReached;
            }
            internal set
            {
                Microbes.CurrentSaveData.HighestLevelReached = (int)value;
            }
        }

        /// <summary>
        /// Highest level index the player may pick: 3 in trial mode and 11 otherwise, as set by
        /// SetAvailableLevels.
        /// </summary>
        public static Level LastAvailableLevel
        {
            get;
            internal set;
        }

        public static List<string> LevelNames
        {
            get
            {
                return _levelNames;
            }
        }

        public static string StartTitle
        {
            get;
            set;
        }

        public static List<string> StartMessageList
        {
            get;
            set;
        }

        public static List<string> HintMessageList
        {
            get;
            set;
        }

        public static Color StartMessageColor
        {
            get;
            set;
        }

        public static float MaximumPlayerSize
        {
            get;
            set;
        }
        
        public static bool IsPaused
        {
            get;
            set;
        }

        public static Gork PlayerGork
        {
            get;
            set;
        }

        public static string CurrentLevelName
        {
            get
            {
                return LevelNames[(int)CurrentLevel];
            }
        }

        /// <summary>
        /// Compares against the active list, so in trial mode level index 3 counts as the last
        /// level.
        /// </summary>
        public static bool OnLastLevel
        {
            get
            {
                return CurrentLevel == (Level)(_levelList.Count - 1);
            }
        }

        public static Vector2 HalfScreenSize
        {
            get
            {
                return _halfScreenSize;
            }
        }

        public static float CameraScale
        {
            get
            {
                return _cameraScale;
            }
        }

        /// <summary>
        /// The zoom actually applied to world coordinates when drawing, recomputed in each Draw
        /// from Scale, CameraScale and the level extents.
        /// </summary>
        public static float ColinsOtherCameraScale
        {
            get
            {
                return _colinsOtherCameraScale;
            }
        }

        /// <summary>
        /// Steered by the right thumbstick in HandleInput; Draw scales it by the zoom and half
        /// screen size to shift the camera away from the player.
        /// </summary>
        public static Vector2 CameraOffset
        {
            get
            {
                return _cameraOffset;
            }
        }

        public static Vector2 CameraPosition
        {
            get
            {
                return _cameraPosition;
            }
        }

        /// <summary>
        /// Eases toward the inverse of the player's scale, so the view zooms out as the player
        /// grows.
        /// </summary>
        public static float Scale
        {
            get
            {
                return _scale;
            }
        }

        /// <summary>
        /// World-space rectangle covered by the screen, rebuilt in each Draw; ObjectOnScreen tests
        /// against the value from the last Draw.
        /// </summary>
        public static Rectangle VisibleArea
        {
            get;
            private set;
        }
        
        private static LevelSuccessEvaluator SuccessEvaluator 
        {
            get;
            set;
        }

        private bool LevelCompletionScreenShown
        {
            get;
            set;
        }

        private static float _scale;
        private static Vector2 _halfScreenSize;
        private static Vector2 _cameraOffset;
        private static float _cameraScale;
        private static float _colinsOtherCameraScale;
        private static Vector2 _cameraPosition;
        /// <summary>
        /// Static so that the static StartLevel can clear it; Update pushes the level start screen
        /// while it is false.
        /// </summary>
        private static bool _levelStartScreenShown;
        /// <summary>
        /// Zoom step from 0 to 3, cycled by the right stick or Enter; the target CameraScale is 1
        /// plus half of it.
        /// </summary>
        private static int _scaleFactor;


        public static void SetAvailableLevels()
        {
            // Level values follow list order, so the last trial entry is index 3; adding the 8
            // extra levels in full mode gives 11.
            LastAvailableLevel = (Level)(_trialModeLevelList.Count - 1);
            if (!IsTrialMode)
            {
                LastAvailableLevel += _additionalLevelList.Count;
            }
        }

        /// <summary>
        /// Unllock the complete game for the duration of the current play session (unlock trial mode).
        /// </summary>
        public static void UnlockFullGame()
        {
            // Each call appends the extra levels again, so callers start from a fresh trial copy
            // first, as both constructors do.
            _levelList.AddRange(_additionalLevelList);
            SetAvailableLevels();
        }

        /// <summary>
        /// Tests whether the circle's bounding square lies wholly inside VisibleArea;
        /// Rectangle.Contains with a rectangle needs full containment, so an object partly on
        /// screen gives false. Position (100, 100) with radius 10 gives the square (90, 90, 20,
        /// 20), truncated to integers.
        /// </summary>
        public static bool ObjectOnScreen(Vector2 position, float radius)
        {
            return VisibleArea.Contains(new Rectangle((int)(position.X - radius), (int)(position.Y - radius), (int)(radius * 2), (int)(radius * 2)));
        }

        public override bool HandleInput(InputState input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            PlayerIndex playerIndex;
            // Falls back to the first player's slot when no controlling player is set.
            int controllingPlayer = (int)(ControllingPlayer ?? 0);
            KeyboardState keyboardState = input.currentKeyboardStates[controllingPlayer];
            GamePadState gamePadState = input.currentGamePadStates[controllingPlayer];
            // Only a pad that was connected and now is not counts, so a pad that was never plugged
            // in does not bring up the reconnect screen.
            bool gamePadDisconnected = !gamePadState.IsConnected && input.gamePadWasConnected[controllingPlayer];
            if (gamePadDisconnected)
            {
                ScreenManager.AddScreen(new ReconnectControllerScreen(), ControllingPlayer);
                return true;
            }

            if (input.IsPauseGame(ControllingPlayer))
            {
                ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
                return true;
            }

            // Before a level has its player, or after content is flushed, movement and gameplay
            // input are left unconsumed.
            if (PlayerGork == null)
            {
                return false;
            }

            // Thumbstick Y is positive upwards while world Y grows downwards, hence the flip of Y.
            PlayerGork.AddForce(gamePadState.ThumbSticks.Left * new Vector2(1.0f, -1.0f));

            // Moves the offset 5% of the way toward the stick target on each call. The signs are
            // set so that, once Draw subtracts the offset from the player position, the camera
            // moves in the direction the stick points.
            _cameraOffset = Vector2.Lerp(CameraOffset, gamePadState.ThumbSticks.Right * new Vector2(-0.8f, 0.8f), 0.05f);

            // Toggle enemy size hints.
            if (input.IsNewButtonPress(Buttons.A, null, out playerIndex) ||
                input.IsNewKeyPress(Keys.Tab, null, out playerIndex))
            {
                Microbes.Options.EnemySizeHint = !Microbes.Options.EnemySizeHint;
            }

            if (input.IsNewButtonPress(Buttons.RightStick, null, out playerIndex) ||
                input.IsNewKeyPress(Keys.Enter, null, out playerIndex))
            {
                // Cycles 0, 1, 2, 3, then back to 0.
                _scaleFactor = (_scaleFactor + 1) % 4;
            }

            // Eases CameraScale 5% of the remaining distance per call toward 1.0, 1.5, 2.0 or 2.5;
            // from 1.0 toward 1.5 the first step gives 1.025. Draw divides Scale by it, so a
            // larger value zooms out.
            _cameraScale += ((1.0f + _scaleFactor * 0.5f) - CameraScale) * 0.05f;

            if (input.IsNewButtonPress(Buttons.RightTrigger, null, out playerIndex) ||
                input.IsNewButtonPress(Buttons.LeftTrigger, null, out playerIndex))
            {
                // playerIndex comes from whichever trigger check succeeded; the right trigger is
                // tested first and short-circuits the left.
                PlayerGork.Spit(playerIndex);
            }

            return true;
        }

        public override void LoadContent()
        {
            // The content manager is static and created only once, then reused for every level and
            // screen.
            if (LevelContent == null)
            {
                LevelContent = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            StartLevel();
        }

        public override void UnloadContent()
        {
            PlayerGork = null;
            Microbes.ObjectManager.Purge();
            LevelContent.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Set before the early return below, so the pause flag follows focus even while
            // another screen covers this one.
            IsPaused = !IsActive;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // While another screen has focus or covers this one, nothing in the level advances.
            if (otherScreenHasFocus || coveredByOtherScreen)
            {
                return;
            }

            if (IsActive)
            {
                // The start screen is pushed once per level; StartLevel clears the flag.
                if (!_levelStartScreenShown)
                {
                    this.ScreenManager.AddScreen(
                        new LevelStartScreen(StartTitle, StartMessageList, StartMessageColor){MenuTitleColor = Color.White, TextColor = Color.White}, 
                        null);
                    _levelStartScreenShown = true;
                }
                else
                {
                    // The result is read before this frame's simulation step, so a win or death
                    // caused by the step below is handled on the next Update.
                    bool successfulCompletion = SuccessEvaluator.Success;
                    if (successfulCompletion || PlayerGork.MarkedForDeath)
                    {
                        // The first pass shows the result screen and records progress; EndLevel
                        // runs only on a later Update that reaches this point again past the focus
                        // check.
                        if (!LevelCompletionScreenShown)
                        {
                            ScreenManager.AddScreen(new LevelCompletionScreen(successfulCompletion), null);
                            LevelCompletionScreenShown = true;
                            // The best level reached only ever increases, so replaying an earlier
                            // level does not lower it; a lost level is not completed.
                            if (successfulCompletion && CurrentLevel > LastCompletedLevel)
                            {
                                LastCompletedLevel = CurrentLevel;
                            }
                        }
                        else
                        {
                            LevelCompletionScreenShown = false;
                            EndLevel(successfulCompletion);
                        }
                    }
                    else
                    {
                        // The evaluator sees positions after this frame's object updates and
                        // queued messages but before collision resolution pushes overlapping
                        // objects apart.
                        if (Microbes.ScheduledEventManager != null)
                        {
                            Microbes.ScheduledEventManager.Update(gameTime);
                        }
                        Microbes.UpdateManager.Update(gameTime.ElapsedGameTime, 1.0f);
                        MessageDispatcher.Instance.DispatchDelayedMessages();
                        SuccessEvaluator.Update(gameTime);
                        CalculateCollisions();

                        TimeRemaining = TimeRemaining.Subtract(gameTime.ElapsedGameTime);
                        // Running out of time is handled like death, sending the level down the
                        // failed completion path on the next Update.
                        if (TimeRemaining.TotalSeconds < 0.0)
                        {
                            PlayerGork.MarkedForDeath = true;
                        }
                    }
                }

            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.MenuFont;

            // Get the screen bounds and shrink them to account for TV overscan
            Rectangle bounds = Microbes.Instance.GraphicsDevice.Viewport.Bounds;
            // Insets the viewport by 10% on each side; a 1280x720 viewport gives (128, 72, 1024,
            // 576).
            var safeArea = new Rectangle(
                (int)(bounds.X + bounds.Width * 0.1f), 
                (int)(bounds.Y + bounds.Height * 0.1f),
                (int)(bounds.Width * 0.8f),
                (int)(bounds.Height * 0.8f)
                );
            
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.CornflowerBlue, 0, 0);

            if (PlayerGork != null)
            {
                // Computed on the first Draw that has a player and kept afterwards, since nothing
                // here resets the static field.
                if (HalfScreenSize == Vector2.Zero)
                {
                    _halfScreenSize = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2f, ScreenManager.GraphicsDevice.Viewport.Height / 2f);
                }

                if (IsActive)
                {
                    // Moves Scale 1% of the way toward 1 / player scale per frame; with a player
                    // of scale 2 and Scale at 1, the next value is 0.995.
                    _scale += ((1 / PlayerGork.Scale) - Scale) * 0.01f;
                }
                else
                {
                    // While the screen is not active, Scale drifts toward 0.01, zooming the view
                    // out.
                    _scale = Scale + (0.01f - Scale) * 0.01f;
                }

                // The zoom is the largest of the player-driven value and the zooms at which the
                // viewport width and height just fit inside the level, so the view never spans
                // more than the level. For a 1280-pixel-wide screen and a level 2560 units wide it
                // never drops below 0.5.
                _colinsOtherCameraScale = System.Math.Max(System.Math.Max(Scale / CameraScale, (2.0f * HalfScreenSize.X) / LevelExtents.X), (2.0f * HalfScreenSize.Y) / LevelExtents.Y);

                // Shifts the camera from the player by the stick offset multiplied by the zoom and
                // the half screen size.
                _cameraPosition = PlayerGork.Position - new Vector2(CameraOffset.X, CameraOffset.Y) * ColinsOtherCameraScale * _halfScreenSize;
                // The view spans HalfScreenSize divided by the zoom on each side of the camera
                // position.
                var minViewportPosition = _cameraPosition - (HalfScreenSize / ColinsOtherCameraScale);
                var maxViewportPosition = _cameraPosition + (HalfScreenSize / ColinsOtherCameraScale);

                // Setting the centre to half the view size puts the left or top edge at 0, and the
                // later checks put the right or bottom edge at LevelExtents. Because the zoom
                // above keeps the view no larger than the level, if both checks on one axis fire
                // they give the same position.
                if (minViewportPosition.X < 0)
                {
                    _cameraPosition.X = (maxViewportPosition.X - minViewportPosition.X) / 2;
                }

                if (minViewportPosition.Y < 0)
                {
                    _cameraPosition.Y = (maxViewportPosition.Y - minViewportPosition.Y) / 2;
                }

                if (maxViewportPosition.X > LevelExtents.X)
                {
                    _cameraPosition.X = LevelExtents.X - (maxViewportPosition.X - minViewportPosition.X) / 2;
                }
                if (maxViewportPosition.Y > LevelExtents.Y)
                {
                    _cameraPosition.Y = LevelExtents.Y - (maxViewportPosition.Y - minViewportPosition.Y) / 2;
                }

                // Uses the clamped camera and the same zoom as the drawing below, so it matches
                // what appears on screen.
                VisibleArea = new Rectangle(
                    (int)(_cameraPosition.X - HalfScreenSize.X / ColinsOtherCameraScale),
                    (int)(_cameraPosition.Y - HalfScreenSize.Y / ColinsOtherCameraScale),
                    (int)(ScreenManager.GraphicsDevice.Viewport.Width / ColinsOtherCameraScale),
                    (int)(ScreenManager.GraphicsDevice.Viewport.Height / ColinsOtherCameraScale)
                    );

                // Make a copy of the list of objects to avoid concurrent modification problems.
                // The barriers are drawn among them by their draw order.
                var drawableObjects = Microbes.ObjectManager.DrawableObjects.Select(o => new { o.DrawOrder, o.Position, Draw = (Action<GameTime, float, Vector2>)o.Draw })
                    .Concat(Microbes.BarrierManager.Barriers.Select(b => new { b.DrawOrder, b.Position, Draw = (Action<GameTime, float, Vector2>)b.Draw }))
                    .OrderBy(d => d.DrawOrder).ToArray();
                // Draw all draw-able objects in the game in order.
                foreach (var drawableObject in drawableObjects)
                {
                    // World to screen: an object 50 units right of the camera at zoom 2 is drawn
                    // 100 pixels right of the screen centre. OrderBy is stable, so objects and
                    // barriers with equal draw order keep objects first.
                    var drawPosition = ((drawableObject.Position - CameraPosition) * ColinsOtherCameraScale) + HalfScreenSize;
                    drawableObject.Draw(gameTime, ColinsOtherCameraScale, drawPosition);
                }

                if (TransitionPosition > 0)
                {
                    // During a screen transition the scene is faded using the inverse of the
                    // transition alpha.
                    ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
                }

                // The arrow and the timer and goal texts appear only with the objective hint
                // option on and while the player is not marked for death.
                if (Microbes.Options.ObjectiveDirectionHint && !PlayerGork.MarkedForDeath)
                {
                    Vector2? goalPosition = SuccessEvaluator.GoalPosition;
                    if (goalPosition.HasValue)
                    {
                        // After normalizing, the arrow sits 10 pixels per unit of player scale
                        // from the player, whatever the distance to the goal.
                        Vector2 vectorToGoal = goalPosition.Value - PlayerGork.Position;
                        vectorToGoal.Normalize();

                        spriteBatch.Begin();
                        // The origin at the left middle of the texture makes the arrow rotate
                        // about its base, pointing along the Atan2 angle away from the player.
                        spriteBatch.Draw(
                            _directionIndicator,
                            ((PlayerGork.Position - CameraPosition)*ColinsOtherCameraScale) + HalfScreenSize + (vectorToGoal*PlayerGork.Scale*10.0f),
                            null,
                            Color.White,
                            (float)System.Math.Atan2(vectorToGoal.Y, vectorToGoal.X),
                            Vector2.UnitY * _directionIndicator.Height / 2.0f,
                            1.0f,
                            SpriteEffects.None,
                            0.0f
                            );
                        spriteBatch.End();
                    }

                    if (IsActive)
                    {
                        // Survival levels show the elapsed survival time; other levels show the
                        // remaining countdown.
                        var survivalEvaluator = SuccessEvaluator as Survival;
                        if (survivalEvaluator != null)
                        {
                            // Minutes and two-digit seconds, so 83 seconds shows as "1:23".
                            string survivalTime = string.Format("{0}:{1}", survivalEvaluator.SurvivalTime.Minutes, survivalEvaluator.SurvivalTime.Seconds.ToString("00"));
                            var survivalTimeSize = this.ScreenManager.MenuFont.MeasureString(survivalTime);
                            spriteBatch.Begin();
                            // Each text is drawn twice: a half-transparent black copy offset by 2
                            // pixels as a shadow, then the coloured text on top.
                            spriteBatch.DrawString(
                                ScreenManager.MenuFont,
                                survivalTime,
                                new Vector2(safeArea.Left + safeArea.Width / 2 - survivalTimeSize.X / 2, safeArea.Top) + new Vector2(2.0f, 2.0f),
                                new Color(0, 0, 0, 128));
                            spriteBatch.DrawString(
                                ScreenManager.MenuFont,
                                survivalTime,
                                new Vector2(safeArea.Left + safeArea.Width / 2 - survivalTimeSize.X / 2, safeArea.Top),
                                new Color(100, 200, 100, 67));
                            spriteBatch.End();
                        }
                        else
                        {
                            string timerMessage = string.Format("{0}:{1}", TimeRemaining.Minutes, TimeRemaining.Seconds.ToString("00"));
                            var timerSize = this.ScreenManager.MenuFont.MeasureString(timerMessage);
                            spriteBatch.Begin();
                            spriteBatch.DrawString(
                                ScreenManager.MenuFont,
                                timerMessage,
                                new Vector2(safeArea.Left + safeArea.Width / 2 - timerSize.X / 2, safeArea.Top) + new Vector2(2.0f, 2.0f),
                                new Color(0, 0, 0, 128));
                            spriteBatch.DrawString(
                                ScreenManager.MenuFont,
                                timerMessage,
                                new Vector2(safeArea.Left + safeArea.Width / 2 - timerSize.X / 2, safeArea.Top),
                                new Color(200, 100, 100, 67));
                            spriteBatch.End();
                        }
                    
                        // MeasureString gives the unscaled size and the text is drawn at 0.75
                        // scale, so 0.375 times the measured width is half the drawn width, which
                        // centres it; it sits one line below the timer.
                        var goalTextSize = this.ScreenManager.MenuFont.MeasureString(SuccessEvaluator.GoalText);
                        spriteBatch.Begin();
                        spriteBatch.DrawString(
                            ScreenManager.MenuFont,
                            SuccessEvaluator.GoalText,
                            new Vector2(safeArea.Left + safeArea.Width / 2 - goalTextSize.X * 0.375f, safeArea.Top + ScreenManager.MenuFont.LineSpacing) + new Vector2(2.0f, 2.0f),
                            new Color(0, 0, 0, 128),
                            0,
                            Vector2.Zero,
                            0.75f,
                            SpriteEffects.None,
                            0
                            );
                        spriteBatch.DrawString(
                            ScreenManager.MenuFont,
                            SuccessEvaluator.GoalText,
                            new Vector2(safeArea.Left + safeArea.Width / 2 - goalTextSize.X * 0.375f, safeArea.Top + ScreenManager.MenuFont.LineSpacing),
                            new Color(255, 255, 255, 40),
                            0,
                            Vector2.Zero,
                            0.75f,
                            SpriteEffects.None,
                            0
                            );
                        spriteBatch.End();
                    }
                }

                // Icons run right to left from the bottom-right of the safe area, each 64 pixels
                // left of the last; with the 1280x720 safe area above the first sits at (1088,
                // 584) and the next at (1024, 584).
                Vector2 powerUpIconPosition = new Vector2(safeArea.X, safeArea.Y);
                Vector2 powerUpIconSize = new Vector2(safeArea.Width, safeArea.Height);
                Vector2 powerUpIconDimensions = new Vector2(64, 64);
                Vector2 powerUpIconOffset = new Vector2(powerUpIconDimensions.X, 0);
                Vector2 initialPowerUpIconPosition = powerUpIconPosition + powerUpIconSize - powerUpIconDimensions;

                spriteBatch.Begin();
                // The size icon always comes first; each helper moves the shared position left
                // through its ref parameter.
                DrawSizeIcon(spriteBatch, font, PlayerGork.Scale, ref initialPowerUpIconPosition, powerUpIconOffset, "SIZE");
                if (PlayerGork.SuperSizePowerUpTime > 0)
                {
                    DrawPowerUpIcon(spriteBatch, font, PlayerGork.SuperSizePowerUpTime, ref initialPowerUpIconPosition, powerUpIconOffset, "BIG");
                }
                if (PlayerGork.EnemiesImmobilePowerUpTime > 0)
                {
                    DrawPowerUpIcon(spriteBatch, font, PlayerGork.EnemiesImmobilePowerUpTime, ref initialPowerUpIconPosition, powerUpIconOffset, "FREEZE");
                }
                if (PlayerGork.InvinciblePowerUpTime > 0)
                {
                    DrawPowerUpIcon(spriteBatch, font, PlayerGork.InvinciblePowerUpTime, ref initialPowerUpIconPosition, powerUpIconOffset, "SHIELD");
                }
                if (PlayerGork.SpeedPlus25PercentPowerUpTime > 0)
                {
                    DrawPowerUpIcon(spriteBatch, font, PlayerGork.SpeedPlus25PercentPowerUpTime, ref initialPowerUpIconPosition, powerUpIconOffset, "SPEED");
                }
                if (PlayerGork.GorkCanSpit && PlayerGork.SpitRangeIncreased25PercentPowerUpTime > 0)
                {
                    DrawPowerUpIcon(spriteBatch, font, PlayerGork.SpitRangeIncreased25PercentPowerUpTime, ref initialPowerUpIconPosition, powerUpIconOffset, "SPIT");
                }
                // Only one stealth icon is shown, and the full stealth timer takes precedence over
                // the +50% one.
                if (PlayerGork.Stealth100PercentPowerUpTime <= 0 && PlayerGork.StealthPlus50PercentPowerUpTime > 0)
                {
                    DrawPowerUpIcon(spriteBatch, font, PlayerGork.StealthPlus50PercentPowerUpTime, ref initialPowerUpIconPosition, powerUpIconOffset, "STEALTH");
                }
                if (PlayerGork.Stealth100PercentPowerUpTime > 0)
                {
                    DrawPowerUpIcon(spriteBatch, font, PlayerGork.Stealth100PercentPowerUpTime, ref initialPowerUpIconPosition, powerUpIconOffset, "STEALTH");
                }
                // The slow icon is hidden while the freeze power-up is active.
                if (!PlayerGork.EnemiesImmobilePowerUpActive && PlayerGork.EnemySpeedMinus25PercentPowerUpTime > 0)
                {
                    DrawPowerUpIcon(spriteBatch, font, PlayerGork.EnemySpeedMinus25PercentPowerUpTime, ref initialPowerUpIconPosition, powerUpIconOffset, "SLOWED");
                }
                if (PlayerGork.EnemyAggressionReduced25PercentPowerUpTime > 0)
                {
                    DrawPowerUpIcon(spriteBatch, font, PlayerGork.EnemyAggressionReduced25PercentPowerUpTime, ref initialPowerUpIconPosition, powerUpIconOffset, "CALMED");
                }
                spriteBatch.End();

                // Runs on every Draw once the lab table level has been played for more than 20
                // seconds.
                if (CurrentLevel == Level.L02LabTable && StatisticsManager.CurrentLevelStatistics.PlayTimeSeconds > 20.0)
                {
                    // HACK: This is a bit of a hack to get the mutation powerup to expire.
                    IGameObject spitterMutationPowerUp = Microbes.ObjectManager.FindObject("SpitterMutationPowerUp");
                    if (spitterMutationPowerUp != null)
                    {
                        spitterMutationPowerUp.MarkedForDeath = true;
                        Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.SpitterPowerUpExpired);
                    }
                }
            }

            // This must be reset here. If the next screen is the save screen, it will be drawn after its involuted transition ...
            Microbes.ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;
        }

        /// <summary>
        /// Shows the player's scale to one decimal, 2.37 as "2.4", centred at 60% of the icon
        /// height, with the label at 0.35 scale at 20% height; shadows are offset by 2 and 1
        /// pixels, and the ref position then moves one offset left.
        /// </summary>
        private void DrawSizeIcon(SpriteBatch spriteBatch, SpriteFont font, float scale, ref Vector2 powerUpIconPosition, Vector2 powerUpIconOffset, string text)
        {
            spriteBatch.Draw(_powerUpIcon, powerUpIconPosition, null, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);

            var timeMessage = scale.ToString("F1");
            var messageDim = font.MeasureString(timeMessage);
            Vector2 position = powerUpIconPosition + new Vector2(_powerUpIcon.Width * 0.5f, _powerUpIcon.Height * 0.6f);
            spriteBatch.DrawString(font, timeMessage, position + Vector2.One * 2, Color.Black, 0.0f, messageDim * 0.5f, 1.0f, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(font, timeMessage, position, Color.White, 0.0f, messageDim * 0.5f, 1.0f, SpriteEffects.None, 0.0f);

            messageDim = font.MeasureString(text);
            position = powerUpIconPosition + new Vector2(_powerUpIcon.Width * 0.5f, _powerUpIcon.Height * 0.2f);
            spriteBatch.DrawString(font, text, position + Vector2.One * 1, Color.Black, 0.0f, messageDim * 0.5f, 0.35f, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(font, text, position, Color.White, 0.0f, messageDim * 0.5f, 0.35f, SpriteEffects.None, 0.0f);

            powerUpIconPosition -= powerUpIconOffset;
        }

        /// <summary>
        /// Same layout as DrawSizeIcon, but shows the remaining time truncated to a whole number,
        /// so 7.9 shows as "7".
        /// </summary>
        private void DrawPowerUpIcon(SpriteBatch spriteBatch, SpriteFont font, float time, ref Vector2 powerUpIconPosition, Vector2 powerUpIconOffset, string text)
        {
            spriteBatch.Draw(_powerUpIcon, powerUpIconPosition, null, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);

            var timeMessage = ((int)time).ToString();
            var messageDim = font.MeasureString(timeMessage);
            Vector2 position = powerUpIconPosition + new Vector2(_powerUpIcon.Width * 0.5f, _powerUpIcon.Height * 0.6f);
            spriteBatch.DrawString(font, timeMessage, position + Vector2.One * 2, Color.Black, 0.0f, messageDim * 0.5f, 1.0f, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(font, timeMessage, position, Color.White, 0.0f, messageDim * 0.5f, 1.0f, SpriteEffects.None, 0.0f);

            messageDim = font.MeasureString(text);
            position = powerUpIconPosition + new Vector2(_powerUpIcon.Width * 0.5f, _powerUpIcon.Height * 0.2f);
            spriteBatch.DrawString(font, text, position + Vector2.One * 1, Color.Black, 0.0f, messageDim * 0.5f, 0.35f, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(font, text, position, Color.White, 0.0f, messageDim * 0.5f, 0.35f, SpriteEffects.None, 0.0f);

            powerUpIconPosition -= powerUpIconOffset;
        }

        /// <summary>
        /// Pushes apart overlapping ground enemies and the player; flying enemies and entries that
        /// are not Enemy are skipped. Each unordered pair of enemies is checked once, so 10 enemies
        /// give 45 pair checks.
        /// </summary>
        private void CalculateCollisions()
        {
            List<IGameObject> enemies = Microbes.ObjectManager.FindObjects(ObjectType.Enemy);
            for (int i = 0; i < enemies.Count; i++)
            {
                var enemy1 = enemies[i] as Enemy;
                if (enemy1 != null && !enemy1.Flies)
                {
                    if (enemy1.CollisionCircle.Overlaps(PlayerGork.CollisionCircle))
                    {
                        CollisionInfo collisionInfo = CircleCircleCollision.CalculateCollision(enemy1.CollisionCircle, PlayerGork.CollisionCircle);
                        enemy1.Position = collisionInfo.NewPosition1;
                        PlayerGork.Position = collisionInfo.NewPosition2;
                        // Every contact with the player in this pass sets a low rumble.
                        VibrationManager.SetLowFrequencyVibration(0.25f);
                    }

                    for (int j = i + 1; j < enemies.Count; j++)
                    {
                        var enemy2 = enemies[j] as Enemy;
                        if (enemy2 != null && !enemy2.Flies && enemy1.CollisionCircle.Overlaps(enemy2.CollisionCircle))
                        {
                            CollisionInfo collisionInfo = CircleCircleCollision.CalculateCollision(enemy1.CollisionCircle, enemy2.CollisionCircle);
                            enemy1.Position = collisionInfo.NewPosition1;
                            enemy2.Position = collisionInfo.NewPosition2;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a new level.
        /// </summary>
        public static void StartLevel()
        {
            // Requires CurrentLevel to be below _levelList.Count, which is 4 in trial mode and 12
            // otherwise.
            _scale = 1.0f;
            LevelSuccessEvaluator successEvaluator;
            var currentLevelSetup = _levelList[(int) CurrentLevel];
            // The player is found by the name "player" only after LoadLevel has run.
            LevelReader.LoadLevel(currentLevelSetup.Item1, out successEvaluator);
            SuccessEvaluator = successEvaluator;
            PlayerGork = (Gork)Microbes.ObjectManager.FindObject("player");
            StatisticsManager.ResetLevelStats();

            // Clearing these makes Update show the start screen again and resets the zoom step for
            // the new level.
            _levelStartScreenShown = false;
            _scaleFactor = 0;

            var levelDetails = _levelList[(int) CurrentLevel];
            StartMessageColor = levelDetails.Item3;
            Microbes.AudioManager.PlaySong(_levelList[(int)CurrentLevel].Item2, false);
        }

        /// <summary>
        /// Always flushes the level; a win saves and advances, a loss replays the same level, and
        /// passing the last entry of the list leads to the credits, which in trial mode happens
        /// after index 3.
        /// </summary>
        private void EndLevel(bool successfulCompletion)
        {
            FlushContent();
            
            if (successfulCompletion)
            {
                // SaveProgress indexes by CurrentLevel, so it has to run before the increment.
                SaveProgress();
                CurrentLevel++;
            }

            if ((int) CurrentLevel < _levelList.Count)
            {
                StartLevel();
            }
            else
            {
                LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new CreditsScreen(true));
            }
        }

        /// <summary>
        /// Flush all level specific content from memory.
        /// </summary>
        public static void FlushContent()
        {
            // The player reference is dropped first, so Draw and HandleInput see null rather than
            // a purged object.
            PlayerGork = null;
            Microbes.ObjectManager.Purge();
            Microbes.BarrierManager.Purge();
            PathManager.Purge();
            LevelContent.Unload();
        }

        private void SaveProgress()
        {
            // Keeps the larger of the current level and the level already recorded.
            Microbes.CurrentSaveData.HighestLevelReached = System.Math.Max((int)CurrentLevel, (int)LastCompletedLevel);
            Microbes.CurrentSaveData.TotalStatistics = StatisticsManager.TotalStatistics;
            // Merges this run with the best statistics already stored for the level.
            Microbes.CurrentSaveData.LevelStatistics[(int) CurrentLevel] =
                Statistics.CalculateBestStatistics(Microbes.CurrentSaveData.LevelStatistics[(int) CurrentLevel], StatisticsManager.CurrentLevelStatistics);
            ScreenManager.AddScreen(new SaveGameScreen(Microbes.CurrentSaveData), ControllingPlayer);
        }

        /// <summary>
        /// Draws a cyan statistic and advances X by its scaled width plus a 10-unit gap scaled the
        /// same way; width 100 at scale 0.5 advances 55.
        /// </summary>
        private void DrawHudStatistic(SpriteBatch spriteBatch, SpriteFont font, float scale, string message, ref Vector2 statisticPosition)
        {
            spriteBatch.DrawString(font, message, statisticPosition, Color.Cyan, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
            Vector2 stringDimension = font.MeasureString(message);
            statisticPosition.X += (stringDimension.X + 10) * scale;
        }
    }
}

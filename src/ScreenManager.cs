using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using System.Linq;

namespace Selvavan.Microbes
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains the stack of screens, calls their Update and Draw
    /// methods at the appropriate times and passes them input in a controlled manner
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        private readonly InputState _input = new InputState();
        private readonly List<GameScreen> _screens = new List<GameScreen>();
        private readonly List<GameScreen> _screensToUpdate = new List<GameScreen>();

        private Texture2D _blankTexture;
        private Texture2D _whiteTexture;
        private BlendState _brightnessBlendState;

        private bool _isInitialized;

        /// <summary>
        /// Uses the brightness from the loaded options, or 5 while no options are loaded.
        /// </summary>
        public int Brightness
        {
            get
            {
                if (Microbes.Options != null)
                    return Microbes.Options.Brightness;

                return 5;
            }
        }

        /// <summary>
        /// Create a new manager for the Game Screens
        /// </summary>
        public ScreenManager(Game game) : base(game) { }

        /// <summary>
        /// The background texture
        /// </summary>
        public Texture2D BackGroundTexture { get; set; }

        /// <summary>
        /// The gameend texture
        /// </summary>
        public Texture2D EndGameTexture { get; set; }

        /// <summary>
        /// A default sprite font for the menus
        /// </summary>
        public SpriteFont MenuFont { get; private set; }

        /// <summary>
        /// A default sprite font for the credits
        /// </summary>
        public SpriteFont CreditFont { get; private set; }

        /// <summary>
        /// The sprite batch used to draw screen content to
        /// </summary>
        public SpriteBatch SpriteBatch { get; private set; }

        /// <summary>
        /// If enabled screen traces will be done
        /// </summary>
        public bool TraceEnabled { get; set; }

        /// <summary>
        /// Adds the specified screen to the manager with the given controlling player
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            // The manager and player are set before LoadContent so that the screen can use them
            // there.
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (_isInitialized)
                screen.LoadContent();

            // Added last, so the new screen is on top. It is drawn last and updated first.
            _screens.Add(screen);
        }

        public override void Draw(GameTime gameTime)
        {
            // Draw each screen that is not hidden
            foreach (GameScreen screen in _screens)
            {
                // Drawn from bottom to top; hidden screens are skipped.
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }

            // The brightness overlay goes over every screen. With the additive blend state,
            // brightness 5 adds 30 of 255 to each colour channel, and 0 leaves the picture
            // unchanged.
            SpriteBatch.Begin(SpriteSortMode.Immediate, _brightnessBlendState);
            SpriteBatch.Draw(_whiteTexture, new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), new Color(Brightness * 6, Brightness * 6, Brightness * 6, 255));
            SpriteBatch.End();
        }

        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            // alpha is cast to byte, so pass 0 to 255. Larger values wrap round, for example 256
            // becomes 0.
            Viewport viewport = GraphicsDevice.Viewport;

            SpriteBatch.Begin();
            SpriteBatch.Draw(_blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(0, 0, 0, (int)(byte)alpha));
            SpriteBatch.End();
        }

        /// <summary>
        /// Gets an array of all the Game Screens
        /// </summary>
        public GameScreen[] GetScreens()
        {
            // Returns a copy, so callers may add or remove screens while looping over it.
            return _screens.ToArray();
        }

        /// <summary>
        /// Initialize the screen manager
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // From now on AddScreen loads content at once. Screens added earlier get their content
            // from the loop in LoadContent.
            _isInitialized = true;
        }

        /// <summary>
        /// Removes the specified screen from the manager
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (_isInitialized)
                screen.UnloadContent();

            _screens.Remove(screen);
            // Also removed from the waiting list, so a screen removed in the middle of Update is
            // not updated later in the same frame.
            _screensToUpdate.Remove(screen);
        }

        public override void Update(GameTime gameTime)
        {
            // Read the keyboard and gamepad.
            _input.Update();

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            _screensToUpdate.Clear();
            // The copy is taken here because a screen may add or remove screens while it updates.
            foreach (GameScreen screen in _screens)
                _screensToUpdate.Add(screen);

            // While the game window is inactive, no screen receives input.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (_screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = _screensToUpdate[_screensToUpdate.Count - 1];
                _screensToUpdate.RemoveAt(_screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // A screen that is transitioning on or active gets input unless a screen above it
                // already returned true from HandleInput. A screen that is not a popup marks every
                // screen below it as covered.
                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                        otherScreenHasFocus = screen.HandleInput(_input);

                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            PlayerIndex playerIndex;

            // The song keys are checked for any player after all screens have run, whichever
            // screen is on top.
            if (_input.IsNewKeyPress(Keys.N, null, out playerIndex) || _input.IsNewButtonPress(Buttons.RightShoulder, null, out playerIndex))
                Microbes.AudioManager.NextSong();

            if (_input.IsNewKeyPress(Keys.P, null, out playerIndex) || _input.IsNewButtonPress(Buttons.LeftShoulder, null, out playerIndex))
                Microbes.AudioManager.PreviousSong();

            // Print debug trace?
            if (TraceEnabled)
                TraceScreens();
        }

        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Load content belonging to the screen manager.
            ContentManager content = Game.Content;

            SpriteBatch = new SpriteBatch(GraphicsDevice);
            MenuFont = content.Load<SpriteFont>("Fonts/menu");
            CreditFont = content.Load<SpriteFont>("Fonts/credits");
            // A 1x1 white texture stretched over the viewport. Its colour comes from the tint used
            // in Draw.
            _whiteTexture = new Texture2D(GraphicsDevice, 1, 1);
            _whiteTexture.SetData(new Color[] { Color.White });
            _brightnessBlendState = new BlendState();
            // After these two lines the colour blend is One/One, so the overlay adds to what is
            // already drawn.
            _brightnessBlendState.ColorSourceBlend = _brightnessBlendState.AlphaSourceBlend = Blend.One;
            _brightnessBlendState.ColorDestinationBlend = _brightnessBlendState.ColorSourceBlend = Blend.One;

            _blankTexture = content.Load<Texture2D>("Textures/blank");
            BackGroundTexture = content.Load<Texture2D>("Textures/banner");
            EndGameTexture = content.Load<Texture2D>("Textures/GameEnd");

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in _screens)
                screen.LoadContent();
        }

        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Tell each of the screens to unload their content.
            foreach (GameScreen screen in _screens)
                screen.UnloadContent();
        }

        /// <summary>
        /// Prints a trace of all screens managed to debug
        /// </summary>
        private void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in _screens)
                screenNames.Add(screen.GetType().Name);
        }
    }
}

/*
 * Final screen after the game ends: it draws a full-screen end image tinted by the transition
 * alpha and starts the Hero song on load. Update adds up how long the screen has been shown. Once
 * that passes five seconds, a new Enter or A press loads the credits screen through the loading
 * screen; earlier presses are ignored.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace Selvavan.Microbes
{
    /// <summary>
    /// The game end screen.
    /// </summary>
    public class GameEndScreen : GameScreen
    {
        #region Field Declarations
        /// <summary>
        /// Seconds accumulated by Update; read only through CanExit.
        /// </summary>
        private float _displayTime = 0;
        #endregion

        #region Propetry Region
        private bool CanExit
        {
            get
            {
                // Strictly greater, so input counts only after more than 5 seconds have passed.
                return _displayTime > 5;
            }
        }
        #endregion

        #region Constructor Region
        /// <summary>
        /// Constructor.
        /// </summary>
        public GameEndScreen()
        {
            TransitionOnTime = System.TimeSpan.FromSeconds(1.0);
            TransitionOffTime = System.TimeSpan.FromSeconds(0.5);
        }
        #endregion

        #region Draw

        /// <summary>
        /// Draws the game end screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle viewportSize = new Rectangle(0, 0, viewport.Width, viewport.Height);

            byte fade = TransitionAlpha;

            // The same byte for red, green and blue gives a grey tint, with 255 leaving the image
            // unchanged and lower values darkening it.
            Color color = new Color(fade, fade, fade);

            // At alpha 255 the fade value is 0, and at alpha 0 it is 255.
            ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);

            spriteBatch.Begin();
            spriteBatch.Draw(ScreenManager.EndGameTexture, viewportSize, color);
            spriteBatch.End();

            // Switch the back to the default blend for drawing over game.
            Microbes.ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;
        }

        #endregion

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Time is added before and regardless of the focus flags, so it keeps counting even
            // while other screens cover this one.
            _displayTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override bool HandleInput(InputState input)
        {
            // Cache the player index
            PlayerIndex playerIndex;

            // The || short-circuits, so the A button is checked only when Enter was not newly
            // pressed.
            if (CanExit && (input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex)))
            {
                LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new CreditsScreen(true));
            }

            return base.HandleInput(input);
        }

        public override void LoadContent()
        {
            Microbes.AudioManager.PlaySong(AudioManager.SongKeys.Hero, true);
            base.LoadContent();
        }
    }
}

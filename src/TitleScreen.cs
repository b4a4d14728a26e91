/*
 * Title screen that plays the title song and shows a background image, then, after a minimum wait,
 * invites the player to press Enter or A. LoadContent starts a thread that loads the background
 * video, and the prompt appears only once the wait has run out and that thread has finished. The
 * press records the controlling player and starts loading the background and main menu. It also
 * adds the load-game screen and joins the finished thread.
 */
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RectangleF = Selvavan.Math.RectangleF;

namespace Selvavan.Microbes
{
    internal class TitleScreen : GameScreen
    {
        /// <summary>
        /// Minimum display times in milliseconds: 5 seconds normally, 1 second in trial mode.
        /// </summary>
        private const int MINIMUM_SCREEN_DURATION = 5000;
        private const int TRIAL_MODE_MINIMUM_SCREEN_DURATION = 1000;
        private Texture2D _titleBackgroundTexture;
        private Texture2D _buttonATexture;
        private ContentManager _content;
        private bool _readyToStart;
        /// <summary>
        /// Zero means the countdown has not started; the first focused update loads the duration,
        /// and later ones count it down.
        /// </summary>
        private float _timer;
        private bool _showMessage;
        private Thread _backgroundThread;
        private Thread _creditsThread;

        public TitleScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
            TextColor = Color.LightSteelBlue;
        }

        public Microsoft.Xna.Framework.Media.Video Video { get; protected set; }

        public Color TextColor { get; set; }

        public override void LoadContent()
        {
            if (_content == null) _content = new ContentManager(ScreenManager.Game.Services, "Content");
            Microbes.AudioManager.PlaySong(AudioManager.SongKeys.Breakthru, true);

            _titleBackgroundTexture = _content.Load<Texture2D>("Textures/TitleBackground");
            _buttonATexture = _content.Load<Texture2D>("Textures/a");

            _backgroundThread = new Thread(BackgroundScreen.LoadVideo);
            _backgroundThread.Start();
        }

        public override void UnloadContent()
        {
            _content.Unload();
        }

        public override bool HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Input is ignored until the prompt is shown.
            if (!_readyToStart)
                return false;

            PlayerIndex playerIndex;
            if (input.IsNewKeyPress(Keys.Enter, null, out playerIndex) ||
                input.IsNewButtonPress(Buttons.A, null, out playerIndex))
            {
                ControllingPlayer = playerIndex;
                EndTitleScreen();
                return true;
            }
            return false;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The countdown pauses while another screen has focus or covers this one.
            if (!otherScreenHasFocus && !coveredByOtherScreen)
            {
                if (_timer == 0)
                {
                    var duration = GameplayScreen.IsTrialMode
                                       ? TRIAL_MODE_MINIMUM_SCREEN_DURATION
                                       : MINIMUM_SCREEN_DURATION;
                    _timer = duration;
                }
                else
                {
                    // Counts down by frame time in milliseconds; the prompt can appear once the
                    // value drops below zero.
                    _timer -= (float) gameTime.ElapsedGameTime.TotalMilliseconds;
                }
            }

            // Runs only once, after the timer goes negative and the backdrop frames have loaded:
            // MonoGame runs the loader's texture work on this thread, so EndTitleScreen's Join
            // must not wait for it.
            if (_timer < 0 && !_readyToStart && !_backgroundThread.IsAlive)
            {
                _readyToStart = true;
                _showMessage = true;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            var spriteBatch = ScreenManager.SpriteBatch;
            var viewport = ScreenManager.GraphicsDevice.Viewport;
            var buttonFont = Microbes.ScreenManager.MenuFont;

            var fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            var textPosition = new Vector2(viewport.Width/2f, viewport.Height/2f);

            // The run of spaces leaves room for the A button image drawn over it.
            var pressStartString = "Press     to start";
            var pressStartStringDimensions = buttonFont.MeasureString(pressStartString);

            // Each colour channel is TransitionAlpha, so the image darkens toward black as the
            // screen transitions.
            var backgroundColorByte = TransitionAlpha;
            var backgroundColor = new Color(backgroundColorByte, backgroundColorByte, backgroundColorByte);
            var buttonColor = Color.White;
            var pressStringDimensions = buttonFont.MeasureString("Press ");

            spriteBatch.Begin();
            spriteBatch.Draw(_titleBackgroundTexture, fullscreen, backgroundColor);

            if (_showMessage)
            {
                var pressStartStringScale = 1f;

                // Shadow copy, drawn first in black, 2 pixels right and down.
                spriteBatch.DrawString(buttonFont, pressStartString,
                                       new Vector2(textPosition.X - pressStartStringDimensions.X/2f + 2,
                                                   textPosition.Y + 2),
                                       Color.Black, 0f, Vector2.Zero, pressStartStringScale, SpriteEffects.None, 0f);

                spriteBatch.DrawString(buttonFont, pressStartString,
                                       new Vector2(textPosition.X - pressStartStringDimensions.X/2f, textPosition.Y),
                                       TextColor, 0f, Vector2.Zero,
                                       pressStartStringScale, SpriteEffects.None, 0f);

                // The button sits right after the measured width of "Press ", 10 pixels lower and
                // at 60% size.
                spriteBatch.Draw(_buttonATexture, new Vector2(textPosition.X - pressStartStringDimensions.X/2f + pressStringDimensions.X,
                                                            textPosition.Y + 10), null,
                               buttonColor, 0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0f);
            }
            spriteBatch.End();
        }

        private void EndTitleScreen()
        {
            _showMessage = false;
            LoadingScreen.Load(ScreenManager, false, ControllingPlayer,
                               new BackgroundScreen(), new MainMenuScreen());
            ScreenManager.AddScreen(new LoadGameScreen(), ControllingPlayer);
            // ControllingPlayer always has a value here, because HandleInput assigns it before
            // calling this.
            VibrationManager.SetActivePlayerIndex(ControllingPlayer.Value);
            // The thread has already ended by now, because the prompt that leads here needs
            // IsAlive to be false.
            _backgroundThread.Join();
        }
    }
}

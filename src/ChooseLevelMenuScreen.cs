/*
 * Lets the player step through the levels with left and right on one menu entry. It shows that
 * level's icon full screen, with a trial or locked overlay, beside its personal best statistics.
 * Choosing the entry starts the level or offers a purchase. The selected index lives in a static
 * field, so it survives between openings of this screen, and the static Level, LevelName and lock
 * properties all read it. Textures come from a ContentManager created in LoadContent and are
 * loaded lazily in Draw.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace Selvavan.Microbes
{
    /// <summary>
    /// The level selection screen lets the player browse the levels and start one.
    /// </summary>
    internal class ChooseLevelMenuScreen : MenuScreen
    {
        #region Fields

        readonly MenuEntry _levelMenuEntry;
        /// <summary>
        /// Index into GameplayScreen.LevelNames of the level shown; IncrementLevel and
        /// DecrementLevel wrap it, which keeps it in the range 0 to Count - 1.
        /// </summary>
        private static int _level;
        /// <summary>
        /// Static, but the constructor replaces the array on each new screen; a slot stays null
        /// until Draw first shows that level.
        /// </summary>
        private static Texture2D[] _levelTextures;
        /// <summary>
        /// These survive between screens while the ContentManager that loaded them may already have
        /// been unloaded, which is why Draw checks IsDisposed before using them.
        /// </summary>
        private static Texture2D _locked, _trial;
        private ContentManager _content;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public ChooseLevelMenuScreen()
            : base("Choose a Level to Play")
        {
            // Create our menu entries.
            _levelTextures = new Texture2D[GameplayScreen.LevelNames.Count];
            _levelMenuEntry = new MenuEntry(string.Empty);

            // Must follow the creation of the level entry, since it writes that entry's text;
            // later level changes call it again because the text is not recomputed on its own.
            SetMenuEntryText();

            var resumeGameMenuEntry = new MenuEntry("Resume Game");
            var backMenuEntry = new MenuEntry("Back");

            // Hook up menu event handlers.
            _levelMenuEntry.Selected += LevelMenuEntrySelected;
            resumeGameMenuEntry.Selected += ResumeGameMenuEntrySelected;
            // Back shares the Resume handler, so it simply exits this screen.
            backMenuEntry.Selected += ResumeGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(_levelMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }


        #endregion
        #region Handle Input

        public static Level? Level
        {
            get
            {
                // Null means the level can't be started, either because it is past the trial limit
                // or not yet unlocked; LevelMenuEntrySelected uses that to decide whether to
                // launch.
                if (!LevelIsAvailable || LevelIsLocked)
                    return null;

                return (Level) _level;
            }
        }
        public static string LevelName
        {
            // The trial suffix wins over the locked one when both apply, matching the overlay
            // order in Draw.
            get { return GameplayScreen.LevelNames[_level] + (!LevelIsAvailable ? "[Locked in Trial]" : LevelIsLocked ? "[Locked]" : string.Empty); }
        }
        public static bool LevelIsLocked
        {
            // Levels unlock one past the last completed level: with LastCompletedLevel 2, indices
            // 0 to 3 are open and 4 is locked.
            get { return _level > (int) GameplayScreen.LastCompletedLevel + 1; }
        }
        public static bool LevelIsAvailable
        {
            get { return _level <= (int) GameplayScreen.LastAvailableLevel; }
        }

        public static void IncrementLevel()
        {
            _level++;

            // Wraps past the end: with 10 names, stepping on from index 9 gives 0.
            if (_level >= GameplayScreen.LevelNames.Count)
                _level = 0;
        }

        public static void DecrementLevel()
        {
            _level--;

            // Wraps from 0 back to the last index.
            if (_level < 0)
                _level = GameplayScreen.LevelNames.Count - 1;
        }

        #endregion

        #region Update and Draw

        public override void LoadContent()
        {
            // Only the first call creates the manager, so loading this screen again reuses it.
            if (_content == null)
                _content = new ContentManager(ScreenManager.Game.Services, @"Content");
        }

        public override void UnloadContent()
        {
            _content.Unload();
        }

        public override bool HandleInput(InputState input)
        {


            // Left and right change the level only while the level entry is highlighted; returning
            // true consumes the press so the base menu does not also act on it.
            if (input.IsNewLeftPress(ControllingPlayer) && SelectedMenuEntry == _levelMenuEntry)
            {
                DecrementLevel();
                SetMenuEntryText();

                return true;
            }

            if (input.IsNewRightPress(ControllingPlayer) && SelectedMenuEntry == _levelMenuEntry)
            {
                IncrementLevel();
                SetMenuEntryText();

                return true;
            }

            return base.HandleInput(input);
        }

        /// <summary>
        /// Draws the level selection screen.
        /// </summary>
        /// <param name="gameTime">The current GameTime object.</param>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport screenDimentions = ScreenManager.GraphicsDevice.Viewport;

            var position = new Vector2(0, 0);

            // The background video is paused only while the screen is fully on, and it runs during
            // transitions.
            if (TransitionPosition == 0)
                BackgroundScreen.PauseVideo();
            else
                BackgroundScreen.ResumeVideo();

            // The offset grows with the square of the transition: at 0.5 on a 1280 wide screen it
            // is -320 while sliding in from the left and +320 while sliding out to the right.
            float xTransition = ScreenState == ScreenState.TransitionOn ? (float)System.Math.Pow(TransitionPosition, 2) * -screenDimentions.Width : (float)System.Math.Pow(TransitionPosition, 2) * screenDimentions.Width;
            position.X += xTransition;

            if (_levelTextures[_level] == null || _levelTextures[_level].IsDisposed)
                _levelTextures[_level] = _content.Load<Texture2D>("Textures/LevelIcons/" + (_level + 1));
            if (_trial == null || _trial.IsDisposed)
                _trial = _content.Load<Texture2D>(@"Textures/LevelIcons/trial");
            if (_locked == null || _locked.IsDisposed)
                _locked = _content.Load<Texture2D>(@"Textures/LevelIcons/locked");


            // Stretches the icon to fill the viewport, so a 640 by 360 icon on 1280 by 720 gets
            // scale (2, 2); the overlays reuse this scale.
            Vector2 scale = new Vector2((float)screenDimentions.Width / _levelTextures[_level].Width, (float)screenDimentions.Height / _levelTextures[_level].Height);

            spriteBatch.Begin();

            spriteBatch.Draw(_levelTextures[_level], position, null, Color.White, 0f, Vector2.Zero, scale, SpriteEffects.None, 0);

            if (!LevelIsAvailable)
                spriteBatch.Draw(_trial, position, null, Color.White, 0f, Vector2.Zero, scale, SpriteEffects.None, 0);
            else if(LevelIsLocked)
                spriteBatch.Draw(_locked, position, null, Color.White, 0f, Vector2.Zero, scale, SpriteEffects.None, 0);

            // The stats box is centered horizontally, follows the same slide offset and sits 60
            // percent of the way down the screen.
            Statistics.DrawOnSpritebatch(Microbes.CurrentSaveData.LevelStatistics[_level], spriteBatch, ScreenManager.MenuFont, screenDimentions.TitleSafeArea.Width * .5f, screenDimentions.TitleSafeArea.Height / 3f,
                new Vector2(screenDimentions.Width * 0.5f + xTransition, screenDimentions.Height * 0.6f), "Personal Best");

            spriteBatch.End();

            base.Draw(gameTime);
        }


        #endregion

        #region Event Handlers

        private void ResumeGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }


        void LevelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            
            // A locked level in the full game fails both tests, so selecting it does nothing.
            if (Level != null)
            {
                BackgroundScreen.PauseVideo();
                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen());
            }
            else if (GameplayScreen.IsTrialMode)
            {
                // The screen exits before the purchase screen is added on top.
                ExitScreen();
                ScreenManager.AddScreen(new PurchaseGameScreen(e.PlayerIndex, false, null), e.PlayerIndex);
            }
            
        }


        #endregion

        private void SetMenuEntryText()
        {
            _levelMenuEntry.Text = "Level: " + LevelName;
        }

    }
}

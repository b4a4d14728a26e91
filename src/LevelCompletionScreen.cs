/*
 * Shows a popup menu after a level ends, with a title and entries chosen according to success, the
 * last-level flag and trial mode. It also draws current-level and all-levels statistics that slide
 * with the screen transition. Continue simply closes this screen, Hint opens a hint screen, and
 * End Game asks for confirmation before loading either the game-end screen or the credits. While
 * the purchase entry is listed, Update watches for the game leaving trial mode and then swaps that
 * entry back for Continue.
 */
namespace Selvavan.Microbes
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Storage;
    using Selvavan.Math;

    /// <summary>
    /// The level completion screen comes up over the top of the game when a level
    /// ends, showing the statistics and letting the player continue, retry or quit.
    /// </summary>
    internal class LevelCompletionScreen : MenuScreen
    {
        #region Fields

        private MenuEntry continueMenuEntry;
        private MenuEntry purchaseGameMenuEntry;
        private MenuEntry exitMenuEntry;
        private MenuEntry hintEntry;
        /// <summary>
        /// Kept so the exit confirmation can choose between the game-end screen and the credits.
        /// </summary>
        private bool success;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public LevelCompletionScreen(bool successfulCompletion)
            : base(successfulCompletion ? "Level Completed" : "Level Failed")
        {
            this.success = successfulCompletion;

            // Flag that there is no need for the game to transition
            // off when this screen is on top of it.
            IsPopup = true;

            // Create our menu entries.
            this.continueMenuEntry = new MenuEntry(successfulCompletion ? "Next Level" : "Retry");
            this.exitMenuEntry = new MenuEntry("End Game");
            this.purchaseGameMenuEntry = new MenuEntry("Unlock full game and continue?");

            // Hook up menu event handlers.
            this.continueMenuEntry.Selected += ContinueMenuEntrySelected;
            this.purchaseGameMenuEntry.Selected += PurchaseGameMenuEntrySelected;
            this.exitMenuEntry.Selected += OnCancel;

            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);

            this.TextColor = Color.White;
            this.MenuTitleColor = Color.White;
            this.Offset = new Vector2(0, 350);

            // Continue is left out only after a successful finish on the last level; after any
            // failure it stays, labelled Retry.
            if (!GameplayScreen.OnLastLevel || !successfulCompletion)
            {
                this.MenuEntries.Add(this.continueMenuEntry);
            }

            if (!successfulCompletion)
            {
                this.hintEntry = new MenuEntry("Hint");
                this.hintEntry.Selected += HintMenuEntrySelected;
                this.MenuEntries.Add(this.hintEntry);
            }

            // The purchase entry is offered only after a successful finish on the last level in
            // trial mode; End Game is always added last.
            if (GameplayScreen.OnLastLevel && (successfulCompletion && GameplayScreen.IsTrialMode))
            {
                this.MenuEntries.Add(this.purchaseGameMenuEntry);
            }

            this.MenuEntries.Add(this.exitMenuEntry);
        }

        public Color TextColor { get; set; }

        #endregion

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Runs only while the purchase entry is still listed, so it happens at most once: the
            // entry is removed, Continue is placed first, and the full game is unlocked.
            if (!GameplayScreen.IsTrialMode && GameplayScreen.OnLastLevel && this.MenuEntries.Contains(this.purchaseGameMenuEntry))
            {
                this.MenuEntries.Remove(this.purchaseGameMenuEntry);
                this.MenuEntries.Insert(0, this.continueMenuEntry);
                GameplayScreen.UnlockFullGame();
            }
        }

        #region Drawing
        public override void Draw(GameTime gameTime)
        {
  // Darken down any other screens that were drawn beneath this screen.
            this.ScreenManager.FadeBackBufferToBlack((int)(TransitionAlpha / 2.5f));

            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            SpriteFont font = this.ScreenManager.MenuFont;

            Viewport viewport = this.ScreenManager.GraphicsDevice.Viewport;
            Rectangle viewportRectangle = Microbes.Instance.GraphicsDevice.Viewport.Bounds;
            // The panel is inset 10% on each side and covers 80% of the viewport; a 1280x720
            // viewport gives X 128, Y 72, width 1024 and height 576.
            var bgRectangle =
                new Rectangle(
                    (int)(viewportRectangle.X + viewportRectangle.Width * .1f),
                    (int)(viewportRectangle.Y + viewportRectangle.Height * .1f),
                    (int)(viewportRectangle.Width * .8f),
                    (int)(viewportRectangle.Height * .8f));
            Point rectanglePoint = bgRectangle.Location;
            int bgHeight = bgRectangle.Height;
            int bgWidth = bgRectangle.Width;
            // Squaring TransitionPosition eases the slide. While transitioning on, the offset is
            // negative, so the tables come in from the left; otherwise they move to the right. For
            // example, a position of 0.5 on a 1280 wide viewport gives 320 pixels.
            float transitionOffset = (float)System.Math.Pow(TransitionPosition, 2);
            var viewportSize = new Vector2(viewport.Width, viewport.Height);

            if (this.ScreenState == ScreenState.TransitionOn)
            {
                transitionOffset *= -viewport.Width;
            }
            else
            {
                transitionOffset *= viewport.Width;
            }
            
            spriteBatch.Begin();
            const float LeftMargin = 650f;
            const float Spacing = 200f;
            
            // Both tables are placed at the panel's horizontal centre plus the slide offset, at
            // 10% and 45% of the panel height; with the 1280x720 example this gives y values of
            // 129.6 and 331.2.
            Statistics.DrawOnSpritebatch(StatisticsManager.CurrentLevelStatistics,
                spriteBatch, 
                font, 
                LeftMargin,
                Spacing,
                new Vector2(rectanglePoint.X + (bgWidth * .5f) + transitionOffset, rectanglePoint.Y + (bgHeight * .1f)),
                "CURRENT LEVEL");
            Statistics.DrawOnSpritebatch(StatisticsManager.TotalStatistics,
                spriteBatch,
                font,
                LeftMargin,
                Spacing,
                new Vector2(rectanglePoint.X + (bgWidth * .5f) + transitionOffset, rectanglePoint.Y + (bgHeight * .45f)),
                "ALL LEVELS");

            spriteBatch.End();

            base.Draw(gameTime);
        }
        #endregion

        #region Handle Input
        /// <summary>
        /// Event handler for when the End Game menu entry is selected.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("End this game?");

            confirmExitMessageBox.Accepted += this.ConfirmExitMessageBoxAccepted;

            this.ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        private void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The game-end screen loads only after a successful finish on L12Polygon; every other
            // confirmed exit goes to the credits.
            if (GameplayScreen.CurrentLevel == Level.L12Polygon && success)
            {
                LoadingScreen.Load(this.ScreenManager, false, e.PlayerIndex, new GameEndScreen());
            }
            else
            {
                LoadingScreen.Load(this.ScreenManager, false, e.PlayerIndex, new CreditsScreen(true));
            }
        }

        private void ContinueMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            this.ExitScreen();
        }

        private void HintMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            this.ScreenManager.AddScreen(new HintScreen(GameplayScreen.CurrentLevelName, GameplayScreen.HintMessageList), e.PlayerIndex);
        }

        private void PurchaseGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (GameplayScreen.IsTrialMode)
            {
                // The purchase screen receives this screen as an argument, and then this screen
                // exits; the trial check means the entry does nothing once the game is unlocked.
                this.ScreenManager.AddScreen(new PurchaseGameScreen(e.PlayerIndex, false, this), e.PlayerIndex);
                this.ExitScreen();
            }
        }

        #endregion
    }
}

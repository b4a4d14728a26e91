/*
 * Trial-mode screen that describes the full game, offers a purchase route and lets the player
 * either leave or carry on. It is a popup when a menu screen to restore is given, and that screen
 * is added back when this one closes through cancel or the back choice. The purchase entry sends a
 * player who is not signed in to LIVE, or is a guest, to sign in first. Update relabels that entry
 * for the Market Place after sign-in. Once the game leaves trial mode, Update removes the purchase
 * entry once and rewrites the others. Draw word-wraps the body text.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Selvavan.Microbes
{
    internal class PurchaseGameScreen : MenuScreen
    {
        private PlayerIndex _playerIndex;
        /// <summary>
        /// Holds the not-on-LIVE status from construction; it is cleared once sign-in is seen, so
        /// the relabel happens only once.
        /// </summary>
        private bool _previouslyPlayerNotLive;
        private bool _wantsToExit;
        private MenuScreen _menuScreenToRestore;
        private readonly MenuEntry _purchaseGameMenuEntry;
        private readonly MenuEntry _continueMenuEntry;
        private readonly MenuEntry _exitMenuEntry;

        public PurchaseGameScreen(PlayerIndex playerIndex, bool wantsToExit, MenuScreen menuScreenToRestore)
            : base("Unlock More Levels?")
        {
            // Constructing outside trial mode throws, so callers must check
            // GameplayScreen.IsTrialMode first.
            if (!GameplayScreen.IsTrialMode)
                throw new Exception("Should only get here in Trial Mode.");

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            _menuScreenToRestore = menuScreenToRestore;
            IsPopup = (_menuScreenToRestore != null);

            // Is the device locked because there is no Live?
            bool noLive = (Gamer.SignedInGamers[playerIndex] == null || !Gamer.SignedInGamers[playerIndex].IsSignedInToLive
                ||  Gamer.SignedInGamers[playerIndex].IsGuest);
            _previouslyPlayerNotLive = noLive;

            _playerIndex = playerIndex;
            _wantsToExit = wantsToExit;

            _purchaseGameMenuEntry = noLive
                                         ? new MenuEntry("Yes, let me sign in to LIVE.")
                                         : new MenuEntry("Yes, take me to the Market Place.");
            // Created here but not added to the menu; Update inserts it at the top only after
            // purchase, and only when the player wanted to exit.
            _continueMenuEntry = new MenuEntry("I'm ready. Let's continue.");
            // Both the wording and the action of this entry depend on wantsToExit: quit the game
            // after confirmation, or go back.
            _exitMenuEntry = new MenuEntry(_wantsToExit ? "Let me out of here." : "I give up. Please send me back.");

            _purchaseGameMenuEntry.Selected += PurchaseGameMenuEntrySelected;
            _continueMenuEntry.Selected += ContinueMenuEntrySelected;
            _exitMenuEntry.Selected += ExitMenuEntrySelected;

            MenuEntries.Add(_purchaseGameMenuEntry);
            MenuEntries.Add(_exitMenuEntry);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Point the purchase option at the Market Place once the player has signed in to LIVE.
            bool noLive = (Gamer.SignedInGamers[_playerIndex] == null || !Gamer.SignedInGamers[_playerIndex].IsSignedInToLive
                           ||  Gamer.SignedInGamers[_playerIndex].IsGuest);
            // Relabels only while the Guide overlay is closed, and only on the change from not
            // signed in to signed in.
            if (Guide.IsTrialMode && !Guide.IsVisible && !noLive && _previouslyPlayerNotLive)
            {
                _previouslyPlayerNotLive = noLive;
                _purchaseGameMenuEntry.Text = "Yes, take me to the Market Place.";
            }
            if (!Guide.IsTrialMode
                && MenuEntries.Contains(_purchaseGameMenuEntry)) // i.e. Done for one-time behavior.
            {
                MenuEntries.Remove(_purchaseGameMenuEntry);
                // With wantsToExit, the menu becomes continue then exit. Otherwise the one
                // remaining entry is relabelled as continue, but it still runs
                // ExitMenuEntrySelected, which sets up levels and goes back.
                if (_wantsToExit)
                {
                    MenuEntries.Insert(0, _continueMenuEntry);
                    _exitMenuEntry.Text = "Let me out of here.";
                }
                else
                {
                    _exitMenuEntry.Text = "I'm ready. Let's continue.";
                }
                MenuTitle = "Enjoy the Full Game.";
            }
        }

        public override void Draw(GameTime gameTime)
        {
            var font = ScreenManager.MenuFont;
            var viewport = ScreenManager.GraphicsDevice.Viewport;

            // The text area is the central 80% of the viewport: a 1280 by 720 viewport at the
            // origin gives a 1024 by 576 box starting at (128, 72).
            var originalTitleSafeArea = Microbes.Instance.GraphicsDevice.Viewport.Bounds;
            var titleSafeArea =
                new Rectangle((int)(originalTitleSafeArea.X + originalTitleSafeArea.Width*0.1f),
                                        (int) (originalTitleSafeArea.Y + originalTitleSafeArea.Height*0.1f),
                    (int) (originalTitleSafeArea.Width*0.8f), (int) (originalTitleSafeArea.Height*0.8f));

            var bounds = titleSafeArea.Location;
            var titleSafeHeight = titleSafeArea.Height;
            var titleSafeWidth = titleSafeArea.Width;

            Offset = new Vector2(0, 0.4f * titleSafeHeight);

            var bodyColor = Color.White;
            var wrapWidth = titleSafeWidth * 0.8f;
            var leftColumnPosition = new Vector2(bounds.X + titleSafeWidth * 0.1f, bounds.Y + titleSafeHeight * 0.15f);
            // Squaring eases the slide: halfway through a transition, the text is offset by a
            // quarter of the viewport width.
            var transitionOffset = (float)System.Math.Pow(TransitionPosition, 2);

            // The text slides in from whatever direction the menu item slides off.
            if (ScreenState == ScreenState.TransitionOn)
                leftColumnPosition.X -= transitionOffset * viewport.Width;
            else
                leftColumnPosition.X += transitionOffset * viewport.Width;

            // Wrap the body text.
            var message = "We hope you enjoyed the trial mode levels. More fun awaits.\r\n" +
                          "                            Purchase the game and unlock 8 additional levels to complete\r\n" +
                          "                            your microbe's escape from SelvavanLab. Along the way, you will\r\n" +
                          "                            encounter new enemies and power-ups. Ready?";

            // Runs of spaces and the newlines in the message disappear here, so line breaks come
            // only from wrapWidth.
            var words = message.Split(new []{ ' ', '\n','\t' }, StringSplitOptions.RemoveEmptyEntries);
            var lines = new List<string>();
            var line = string.Empty;

            foreach (var word in words)
            {
                // The measured text includes the trailing space added after each earlier word; a
                // word that would overflow starts a new line.
                if (font.MeasureString(line + word).X > wrapWidth)
                {
                    lines.Add(line);
                    line = string.Empty;
                }

                line += word + " ";
            }

            // The last partial line is added after the loop, because the loop only flushes on
            // overflow.
            lines.Add(line);

            var spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();

            // Each line is drawn twice, black and 2 pixels down-right first, which gives the white
            // text a drop shadow.
            var shadow = Vector2.One * 2;
            foreach (var l in lines)
            {
                spriteBatch.DrawString(font, l, leftColumnPosition + shadow, Color.Black);
                spriteBatch.DrawString(font, l, leftColumnPosition, bodyColor);
                leftColumnPosition.Y += font.LineSpacing;
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Cancel acts like the back choice: levels are set up, this screen closes and the saved
        /// menu returns if there is one.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            GameplayScreen.SetAvailableLevels();
            ExitScreen();
            if (_menuScreenToRestore != null) ScreenManager.AddScreen(_menuScreenToRestore, playerIndex);
        }

        private void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        private void PurchaseGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            bool noLive = (Gamer.SignedInGamers[_playerIndex] == null || !Gamer.SignedInGamers[_playerIndex].IsSignedInToLive
                           ||  Gamer.SignedInGamers[_playerIndex].IsGuest);
            if (Guide.IsTrialMode && !Guide.IsVisible)
            {
                if (noLive)
                {
                    // Shows the sign-in panel and returns; the Market Place opens only on a later
                    // selection. Outside trial mode, or while the Guide is visible, selection goes
                    // straight to the Market Place.
                    Guide.ShowSignIn(1, true);
                    return;
                }
            }
            Guide.ShowMarketplace(e.PlayerIndex);
        }

        private void ContinueMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            GameplayScreen.SetAvailableLevels();
            ExitScreen();
        }
        private void ExitMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (_wantsToExit)
            {
                // Quitting needs confirmation; the game exits only from the message box's Accepted
                // handler.
                MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Exit this game?");
                confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
                ScreenManager.AddScreen(confirmExitMessageBox, e.PlayerIndex);
            }
            else
            {
                GameplayScreen.SetAvailableLevels();
                ExitScreen();
                if (_menuScreenToRestore != null) ScreenManager.AddScreen(_menuScreenToRestore, e.PlayerIndex);
            }
        }
    }
}

/*
 * Builds the main menu and routes each entry to the screen it opens; left and right presses on the
 * Play entry also pick the level. The Unlock Full Game entry and the trial title appear only in
 * trial mode, and Update removes them once trial mode ends. Cancelling or choosing Exit shows the
 * purchase screen in trial mode and an exit confirmation otherwise. Accepting the confirmation
 * only sets a flag, and Update exits the game once the Guide is not visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace Selvavan.Microbes
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// These are kept as fields because Update, HandleInput and SetMenuEntryText compare
        /// against or change these entries after construction.
        /// </summary>
        readonly MenuEntry _playGameMenuEntry;
        readonly MenuEntry _chooseLevelMenuEntry;
        readonly MenuEntry _purchaseGameMenuEntry;

        /// <summary>
        /// Set by the confirmation box. The actual exit waits for Update so it happens only while
        /// the Guide is hidden.
        /// </summary>
        bool _shouldExit = false;
        #endregion
        public MainMenuScreen()
            : base("Main Menu")
        {
            // Trial mode is read once here. Update later removes the purchase entry if trial mode
            // ends, and nothing here adds it back.
            bool trial = GameplayScreen.IsTrialMode;

            if (trial)
                MenuTitle = "Main Menu (Trial Mode)";

            // Create our menu entries.
            _playGameMenuEntry = new MenuEntry("Play");
            _chooseLevelMenuEntry = new MenuEntry("Choose a Level");
            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            _purchaseGameMenuEntry = new MenuEntry("Unlock Full Game");
            MenuEntry creditsMenuEntry = new MenuEntry("Credits");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");

            SetMenuEntryText();

            // Hook up menu event handlers.
            _playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            _chooseLevelMenuEntry.Selected += ChooseLevelMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            _purchaseGameMenuEntry.Selected += PurchaseGameMenuEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            // Exit goes through OnCancel, so in trial mode it opens the purchase screen rather
            // than asking to exit.
            exitMenuEntry.Selected += OnCancel;
            
            // Add entries to the menu.
            MenuEntries.Add(_playGameMenuEntry);
            MenuEntries.Add(_chooseLevelMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            if(trial)
                MenuEntries.Add(_purchaseGameMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }
        /// <summary>
        /// Load graphics content for the menu.
        /// </summary>
        public override void LoadContent()
        {
            Microbes.AudioManager.PlaySong(AudioManager.SongKeys.Breakthru, false);
            base.LoadContent();
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Refreshed every frame because the level can change through HandleInput or the Choose
            // Level screen.
            SetMenuEntryText();
            if (!GameplayScreen.IsTrialMode)
            {
                if (MenuEntries.Contains(_purchaseGameMenuEntry))
                {
                    MenuEntries.Remove(_purchaseGameMenuEntry);
                    MenuTitle = "Main Menu";
                }
            }
            // Exiting is held back while the Guide overlay is visible and happens on the first
            // Update after it closes.
            if (!Guide.IsVisible)
            {
                if (_shouldExit)
                {
                    BackgroundScreen.PauseVideo();
                    this.ScreenManager.Game.Exit();
                }
            }
        }
        public override bool HandleInput(InputState input)
        {
            // Left and right on Play step the chosen level and return true, so the base menu does
            // not also act on those presses.
            if (input.IsNewLeftPress(ControllingPlayer))
            {
                if (SelectedMenuEntry == _playGameMenuEntry)
                {
                    ChooseLevelMenuScreen.DecrementLevel();
                    return true;
                }
            }
            if (input.IsNewRightPress(ControllingPlayer))
            {
                if (SelectedMenuEntry == _playGameMenuEntry)
                {
                    ChooseLevelMenuScreen.IncrementLevel();
                    return true;
                }
                // Right on Choose Level opens that screen, the same as selecting it.
                if (SelectedMenuEntry == _chooseLevelMenuEntry)
                {
                    this.ScreenManager.AddScreen(new ChooseLevelMenuScreen(), ControllingPlayer);
                    return true;
                }
            }
            return base.HandleInput(input);
        }
        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the game.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            if (GameplayScreen.IsTrialMode)
            {
                this.ScreenManager.AddScreen(new PurchaseGameScreen(playerIndex, true, null), playerIndex);
            }
            else
            {
                const string message = "Exit this game?";
                MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);

                confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

                this.ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
            }
        }
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
              _shouldExit = true; 
        }
        /// <summary>
        /// Event handler for when the Choose Level menu entry is selected.
        /// </summary>
        void ChooseLevelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            this.ScreenManager.AddScreen(new ChooseLevelMenuScreen(), e.PlayerIndex);
        }
        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            this.ScreenManager.AddScreen(new OptionsMenuScreen(false), e.PlayerIndex);
        }
        /// <summary>
        /// Event handler for when the Purchase Game menu entry is selected.
        /// </summary>
        void PurchaseGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Checked again because the entry stays listed until the next Update removes it after
            // trial mode ends.
            if(GameplayScreen.IsTrialMode)
                this.ScreenManager.AddScreen(new PurchaseGameScreen(e.PlayerIndex, false, null), e.PlayerIndex);
        }
        /// <summary>
        /// Event handler for when the Credits menu entry is selected.
        /// </summary>
        void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            BackgroundScreen.PauseVideo();
            LoadingScreen.Load(this.ScreenManager, false, e.PlayerIndex, new CreditsScreen(true));
        }
        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // With no level chosen, Play opens the purchase screen in trial mode and does nothing
            // otherwise.
            if (ChooseLevelMenuScreen.Level.HasValue)
            {
                BackgroundScreen.PauseVideo();
                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen());
            }
            else
            {
                if (GameplayScreen.IsTrialMode)
                    this.ScreenManager.AddScreen(new PurchaseGameScreen(e.PlayerIndex, false, null), e.PlayerIndex);      
            }
        }
        /// <summary>
        /// Called from the constructor and every Update, so the Play entry always names the current
        /// level.
        /// </summary>
        void SetMenuEntryText()
        {
            _playGameMenuEntry.Text = "Play: " + ChooseLevelMenuScreen.LevelName;
        }
    }
}

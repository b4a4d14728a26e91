/*
 * Pause menu with entries to resume, restart the level, open options and end the game. Audio is
 * hushed when it loads. On unload, _unhushOnUnload decides whether audio is restored, so that
 * going to the options screen keeps it quiet. Ending the game first asks for confirmation in a
 * message box. Accepting it loads a background screen and the main menu through LoadingScreen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Selvavan.Math;

namespace Selvavan.Microbes
{
    class PauseMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Only choosing Options clears this flag, and it is reset to true after every unload.
        /// </summary>
        private bool _unhushOnUnload = true;

        public PauseMenuScreen()
            : base("Paused")
        {
            IsPopup = true;
            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry restartLevelMenuEntry = new MenuEntry("Restart Level");
            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            MenuEntry quitGameMenuEntry = new MenuEntry("End Game");

            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            restartLevelMenuEntry.Selected += RestartLevelEntrySelected;
            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(restartLevelMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        public override void Draw(GameTime gameTime)
        {
            // Dividing by 2.5 means a fully shown menu (alpha 255) darkens the screens beneath it
            // by 102.
            ScreenManager.FadeBackBufferToBlack((int) (TransitionAlpha/2.5f)); 
            base.Draw(gameTime);
        }


        public override void LoadContent()
        {
            Microbes.AudioManager.Hush = true;
        }

        public override void UnloadContent()
        {
            if (_unhushOnUnload)
            {
                Microbes.AudioManager.Hush = false;
            }

            _unhushOnUnload = true;
        }

        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            
            LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new BackgroundScreen(),
                                               new MainMenuScreen());
        }
        
        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            const string message = "End this game?";
            // Only Accepted is handled, so cancelling just closes the message box and leaves the
            // pause menu.
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);   
            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;
            
            ScreenManager.AddScreen(confirmQuitMessageBox, e.PlayerIndex);
        }


        private void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
            // ExitScreen only starts the half-second transition set by MenuScreen, so clearing the
            // flag after it still takes effect before the screen is removed.
            _unhushOnUnload = false;
            ScreenManager.AddScreen(new OptionsMenuScreen(true), e.PlayerIndex);
        }

        private void RestartLevelEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();

            // Restarting should bring audio back when this screen unloads, so the flag is set
            // explicitly.
            _unhushOnUnload = true;
            // Content is flushed before the level starts again.
            GameplayScreen.FlushContent();
            GameplayScreen.StartLevel();
        }

        #endregion
    }
}

/*
 * Saves one SaveGame object through a small state machine that is stepped once per Update. The
 * steps are: choose a storage device, open a container, write the data, then close the screen.
 * Each asynchronous step starts in one frame and finishes in a later frame, once Storage reports
 * completion. A step that finds its device or container invalid falls back to the earlier stage.
 * Nothing advances while the Guide is shown or the controlling player is signed out.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Selvavan.Microbes
{
    public class SaveGameScreen : GameScreen
    {
        private readonly SaveGame _gameData;

        /// <summary>
        /// Current stage of the save; it starts at device selection and moves at most one stage per
        /// Update call.
        /// </summary>
        private SavingState _state;

        public SaveGameScreen(SaveGame saveGame)
        {
            _state = SavingState.ReadyToSelectStorageDevice;
            
            _gameData = saveGame;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (Guide.IsVisible)
            {
                return;
            }

            // ControllingPlayer must be set, since its Value is read. With no signed-in gamer in
            // that slot, a one-pane sign-in prompt is shown and the save waits.
            if (Gamer.SignedInGamers[ControllingPlayer.Value] == null)
            {
                Guide.ShowSignIn(1, false);

                return;
            }
            
            #region Save the game data and close this screen assuming everything ws successful

            switch (_state)
            {
                    #region Get Storage Device
                case SavingState.ReadyToSelectStorageDevice:
                    // A device that is already valid is reused, which skips the device prompt.
                    if (Storage.DeviceIsValid)
                    {
                        _state = SavingState.ReadyToOpenStorageContainer;
                    }
                    else if (!Guide.IsVisible) // Prevents multiple prompts the the storage device from being asked for
                    {
                        Storage.SelectStorageDevice(ControllingPlayer.Value);
                        _state = SavingState.SelectingStorageDevice;
                    }
                    break;
                // Polled each frame until the asynchronous selection finishes; the End call
                // completes it before the container is opened.
                case SavingState.SelectingStorageDevice:
                    if (Storage.AsynchComplete)
                    {
                        Storage.EndSelectStorageDevice();
                        _state = SavingState.ReadyToOpenStorageContainer;
                    }
                    break;
                    #endregion

                    #region Get Storage Container
                case SavingState.ReadyToOpenStorageContainer:
                    // The device is checked again here, and if it is no longer valid the machine
                    // goes back to asking for one.
                    if (Storage.DeviceIsValid)
                    {
                        Storage.SelectStorageContainer();
                        _state = SavingState.OpeningStorageContainer;
                    }
                    else
                    {
                        _state = SavingState.ReadyToSelectStorageDevice;
                    }
                    break;
                case SavingState.OpeningStorageContainer:
                    if (Storage.AsynchComplete)
                    {
                        Storage.EndSelectStorageContainer();
                        _state = SavingState.ReadyToSave;
                    }
                    break;
                    #endregion

                    #region Save Game
                case SavingState.ReadyToSave:
                    // Saving only proceeds with a valid container; otherwise the container is
                    // opened again.
                    if (Storage.ContainerIsValid)
                    {
                        try
                        {
                            Storage.SaveGame(_gameData);
                        }
                        catch (IOException) // ErrorSaving
                        {
                            _state = SavingState.Failed;
                        }
                        finally //Done Saving
                        {
                            // The container is closed after the write attempt whether or not
                            // SaveGame throws an IOException.
                            Storage.CloseContainer();
                            _state = SavingState.Done;
                        }
                    }
                    else
                    {
                        _state = SavingState.ReadyToOpenStorageContainer;
                    }
                    break;

                #endregion

            }

            // ExitScreen is called in the same Update that finishes the save.
            if (_state == SavingState.Done)
            {
                ExitScreen();
            }
            #endregion
            
            // The base update runs on every call that gets past the Guide and sign-in checks.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

    }
}

using Microsoft.Xna.Framework;
using System.IO;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Displayed while loading a selected saved game (loads all objects)
    /// </summary>
    public class LoadGameScreen : GameScreen
    {
        /// <summary>
        /// Steps through sign-in, device selection, container opening and loading, one step per
        /// Update call.
        /// </summary>
        private LoadingState _state;
        private Color _tint = Color.White;
 
        /// <summary>
        /// Creates a new <see cref="LoadGameScreen"/>
        /// </summary>
        public LoadGameScreen()
        {
            _state = LoadingState.ReadyToSelectStorageDevice;
        }

        /// <summary>
        /// Updates the screen
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // if the guide is back, let's keep trying to sign someone in, and sit tight while signing in.
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                return;

            // ControllingPlayer must have a value, or this line throws. Nothing goes ahead until
            // that player is signed in. ShowSignIn opens the guide, and the check above waits
            // while the guide is visible.
            if (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[ControllingPlayer.Value] == null)
            {
                Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(1, false);
                return;
            }

            // check all the flags in order
            switch (_state)
            {
                // we're ready to select a storage device
                case LoadingState.ReadyToSelectStorageDevice:
                    // A device that is already valid is reused without asking the player again.
                    if (Storage.DeviceIsValid)
                    {
                        _state = LoadingState.ReadyToOpenStorageContainer;
                    }
                    else if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                    {
                        Storage.SelectStorageDevice(ControllingPlayer.Value);
                        _state = LoadingState.SelectingStorageDevice;
                    }
                    break;
                // nothing else to do, waiting for user to select a device
                case LoadingState.SelectingStorageDevice:
                    // Polled every frame. EndSelectStorageDevice is called only once the
                    // asynchronous selection has completed.
                    if (Storage.AsynchComplete)
                    {
                        Storage.EndSelectStorageDevice();
                        _state = LoadingState.ReadyToOpenStorageContainer;
                    }
                    break;
                // we're ready to open the container without being asked
                // to select a device
                case LoadingState.ReadyToOpenStorageContainer:
                    // If the device was lost in the meantime, the flow goes back to device
                    // selection.
                    if (!Storage.DeviceIsValid)
                    {
                        _state = LoadingState.ReadyToSelectStorageDevice;
                    }
                    else
                    {
                        Storage.SelectStorageContainer();
                        _state = LoadingState.OpeningStorageContainer;
                    }
                    break;
                // nothing else to do, waiting for user to select a container
                case LoadingState.OpeningStorageContainer:
                    if (Storage.AsynchComplete)
                    {
                        Storage.EndSelectStorageContainer();
                        _state = LoadingState.ReadyToLoad;
                    }
                    break;
                // load the file and finish up
                case LoadingState.ReadyToLoad:
                    // If the container is not valid, it is opened again before loading.
                    if (!Storage.ContainerIsValid)
                        _state = LoadingState.ReadyToOpenStorageContainer;
                    else
                    {
                        try
                        {
                            Microbes.CurrentSaveData = Storage.LoadGame();
                            // The manager's running totals are replaced by the totals from the
                            // save.
                            StatisticsManager.TotalStatistics = Microbes.CurrentSaveData.TotalStatistics;

                            Microbes.Options = Storage.LoadOptions();
                        }
                        catch (System.IO.IOException)
                        {
                            _state = LoadingState.Failed;
                        }
                        finally
                        {
                            // This runs on success and after an IOException alike. The state
                            // always ends as Done here, so the screen exits after one load
                            // attempt.
                            Storage.CloseContainer();
                            _state = LoadingState.Done;
                        }
                    }
                    break;
            }

            if (_state == LoadingState.Done)
            {
                ExitScreen();
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
    }
}

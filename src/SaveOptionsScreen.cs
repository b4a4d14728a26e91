/*
 * Saves the options through a storage flow that advances at most one step per Update: choose a
 * storage device, wait for the asynchronous choice, open a container, wait again, then save and
 * close. Nothing advances while the Guide is visible or while no gamer is signed in for the
 * controlling player. When the state reaches Done, the screen exits.
 */
namespace Selvavan.Microbes
{
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

    public class SaveOptionsScreen : GameScreen
    {

        private SavingState state;

        public SaveOptionsScreen()
        {
            state = SavingState.ReadyToSelectStorageDevice;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (Guide.IsVisible)
            {
                return;
            }

            // ControllingPlayer.Value throws when no controlling player is set, so this screen
            // must be added with a player index.
            if (Gamer.SignedInGamers[ControllingPlayer.Value] == null)
            {
                Guide.ShowSignIn(1, false);
                return;
            }

            switch (state)
            {
                case SavingState.ReadyToSelectStorageDevice:
                    // A device that is already valid skips selection; otherwise an asynchronous
                    // selection starts, and the next state waits for it to finish.
                    if (Storage.DeviceIsValid)
                    {
                        state = SavingState.ReadyToOpenStorageContainer;
                    }
                    else if (!Guide.IsVisible)
                    {
                        Storage.SelectStorageDevice(ControllingPlayer.Value);
                        state = SavingState.SelectingStorageDevice;
                    }

                    break;
                case SavingState.SelectingStorageDevice:
                    if (Storage.AsynchComplete)
                    {
                        Storage.EndSelectStorageDevice();
                        state = SavingState.ReadyToOpenStorageContainer;
                    }

                    break;
                case SavingState.ReadyToOpenStorageContainer:
                    // If the device became invalid between steps, the flow goes back to device
                    // selection instead of opening a container.
                    if (!Storage.DeviceIsValid)
                    {
                        state = SavingState.ReadyToSelectStorageDevice;
                    }
                    else
                    {
                        Storage.SelectStorageContainer();
                        state = SavingState.OpeningStorageContainer;
                    }

                    break;
                case SavingState.OpeningStorageContainer:
                    if (Storage.AsynchComplete)
                    {
                        Storage.EndSelectStorageContainer();
                        state = SavingState.ReadyToSave;
                    }

                    break;
                case SavingState.ReadyToSave:
                    // An invalid container sends the flow back to reopening the container rather
                    // than attempting the save.
                    if (!Storage.ContainerIsValid)
                    {
                        state = SavingState.ReadyToOpenStorageContainer;
                    }
                    else
                    {
                        try
                        {
                            Storage.SaveOptions();
                        }
                        catch (System.IO.IOException)
                        {
                            state = SavingState.Failed;
                        }
                        finally
                        {
                            // The container is closed after the save attempt, whether or not the
                            // save threw.
                            Storage.CloseContainer();
                            state = SavingState.Done;
                        }
                    }

                    break;
            }

            if (state == SavingState.Done)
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

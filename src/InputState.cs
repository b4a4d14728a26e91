using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Helper for reading input from keyboard and gamepad. This class tracks both
    /// the current and previous state of the input devices, and implements query
    /// properties for high level input actions such as "move up through the menu"
    /// or "pause the game".
    /// </summary>
    public class InputState
    {
        #region Fields

        /// <summary>
        /// Matches the four PlayerIndex values; Update casts each index straight to PlayerIndex.
        /// </summary>
        public const int MAX_INPUTS = 4;


        public readonly KeyboardState[] currentKeyboardStates;
        public readonly GamePadState[] currentGamePadStates;

        public readonly KeyboardState[] lastKeyboardStates;
        public readonly GamePadState[] lastGamePadStates;

        public readonly bool[] gamePadWasConnected;


        #endregion
        
        #region Initialization


        /// <summary>
        /// Constructs a new input state.
        /// </summary>
        public InputState()
        {
            currentKeyboardStates = new KeyboardState[MAX_INPUTS];
            currentGamePadStates = new GamePadState[MAX_INPUTS];

            lastKeyboardStates = new KeyboardState[MAX_INPUTS];
            lastGamePadStates = new GamePadState[MAX_INPUTS];

            gamePadWasConnected = new bool[MAX_INPUTS];
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the latest state of all players and inputs.
        /// </summary>
        public void Update()
        {
            // The current state has to be copied into the last state before the new read, or the
            // "newly pressed" checks would compare a frame with itself.
            for (int i = 0; i < MAX_INPUTS; i++)
            {
                lastKeyboardStates[i] = currentKeyboardStates[i];
                lastGamePadStates[i] = currentGamePadStates[i];

                currentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                currentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                // Keep track of whether a gamepad has ever been
                // connected, so we can detect if it is unplugged.
                if (currentGamePadStates[i].IsConnected)
                {
                    // Never reset to false, so it records a pad that was connected at any time,
                    // even one unplugged since.
                    gamePadWasConnected[i] = true;
                }
            }
        }


        /// <summary>
        /// Helper for checking if a key was newly pressed during this update.
        /// The controllingPlayer parameter specifies which player to read the input for
        /// If this is null, it will accept input from any player Returns the index of the player who pressed the key
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // The index comes straight from the PlayerIndex value, so it falls in 0..3 and stays
            // within the arrays.
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;

                return (currentKeyboardStates[i].IsKeyDown(key) &&
                        lastKeyboardStates[i].IsKeyUp(key));
            }
            else
            {
                // Checks the players in order and stops at the first hit, so on success
                // playerIndex names the lowest-numbered player who pressed. On failure it holds
                // PlayerIndex.Four from the last check.
                return (IsNewKeyPress(key, PlayerIndex.One, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Four, out playerIndex));
            }
        }


        /// <summary>
        /// Helper for checking if a button was newly pressed during this update.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;

                return (currentGamePadStates[i].IsButtonDown(button) &&
                        lastGamePadStates[i].IsButtonUp(button));
            }
            else
            {
                // Same order and out rule as the key version: the first pressing player wins.
                return (IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Four, out playerIndex));
            }
        }


        /// <summary>
        /// Checks for a "menu select" input action.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // If Enter is not pressed, the button check overwrites playerIndex, so the out value
            // comes from the last check made.
            return IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Checks for a "menu cancel" input action.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Escape is also the keyboard pause key in IsPauseGame, so one press can match both
            // actions.
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// The index of the pressing player is thrown away; only whether any matching press
        /// happened is returned.
        /// </summary>
        public bool IsNewLeftPress(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return (IsNewKeyPress(Keys.Left, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.DPadLeft, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickLeft, controllingPlayer, out playerIndex));
        }

        public bool IsNewRightPress(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return (IsNewKeyPress(Keys.Right, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.DPadRight, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickRight, controllingPlayer, out playerIndex));
        }
        /// <summary>
        /// Higher level input actions.
        /// Check for a "menu up" input action.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return (IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex));
        }


        /// <summary>
        /// Check for a "menu down" input action.
        /// </summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return (IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex));
        }

        /// <summary>
        /// Check for a "pause the game" input action.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // Escape, Start and Back all pause, so with a keyboard pause and menu cancel share a
            // key.
            return (IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex));
        }

        #endregion

        #region Private/Protected Methods

        #endregion
    }
}

using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Base class for a single layer of the game, with its own update, input
    /// and draw logic, that fades in and out as it is added or removed.
    /// </summary>
    public abstract class GameScreen
    {
        #region Fields

        private bool _otherScreenHasFocus;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        protected GameScreen()
        {
            TransitionOnTime = TimeSpan.Zero;
            // Starts fully transitioned off in the TransitionOn state, so a new screen fades in
            // from invisible.
            TransitionPosition = 1f;
            TransitionOffTime = TimeSpan.Zero;
            ScreenState = ScreenState.TransitionOn;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the player that controls this screen, or null if any player may.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether this screen is the one receiving input.
        /// </summary>
        public bool IsActive
        {
            get
            {
                // Fading in still counts as active, so input is accepted during TransitionOn but
                // not while fading out or hidden.
                return !_otherScreenHasFocus &&
                       (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this screen is on its way out.
        /// </summary>
        public bool IsExiting { get; protected internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether this screen is drawn over other screens.
        /// </summary>
        public bool IsPopup { get; protected set; }

        /// <summary>
        /// Gets the manager this screen belongs to.
        /// </summary>
        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>
        /// Gets the current transition state of this screen.
        /// </summary>
        public ScreenState ScreenState { get; protected set; }

        /// <summary>
        /// Gets the alpha of this screen, from 255 (fully shown) to 0 (gone).
        /// </summary>
        public byte TransitionAlpha
        {
            // Position 0 gives 255 and 1 gives 0. Position 0.5 gives 127 because the cast
            // truncates 127.5.
            get { return (byte) (255f - TransitionPosition*255f); }
        }

        /// <summary>
        /// Gets or sets how long the screen takes to transition off.
        /// </summary>
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// Gets or sets how long the screen takes to transition on.
        /// </summary>
        public TimeSpan TransitionOnTime { get; protected set; }

        /// <summary>
        /// Gets or sets the transition position, from 0 (fully shown) to 1 (gone).
        /// </summary>
        public float TransitionPosition { get; protected set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        {
        }

        /// <summary>
        /// Asks the screen to go away, either at once or after its transition.
        /// </summary>
        public void ExitScreen()
        {
            // With no off-transition the screen is removed at once. Otherwise Update fades it out
            // and removes it when the fade completes.
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
                return;
            }

            IsExiting = true;
        }

        /// <summary>
        /// Responds to user input. Shows the reconnect screen when the
        /// controlling gamepad has been unplugged.
        /// </summary>
        public virtual bool HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // A null ControllingPlayer falls back to index 0 for the disconnect check.
            int index = (int) (ControllingPlayer ?? 0);
            GamePadState currentState = input.currentGamePadStates[index];

            // Fires only on a frame where the pad was connected before and is now disconnected.
            if (!currentState.IsConnected && input.gamePadWasConnected[index])
            {
                ScreenManager.AddScreen(new ReconnectControllerScreen(), ControllingPlayer);
            }

            return false;
        }

        /// <summary>
        /// Loads the content for this screen.
        /// </summary>
        public virtual void LoadContent()
        {
        }

        /// <summary>
        /// Unloads the content for this screen.
        /// </summary>
        public virtual void UnloadContent()
        {
        }

        /// <summary>
        /// Runs the screen's transition logic. Called whether or not the screen is active.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            _otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                // A covered screen fades out to Hidden but stays in the manager.
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1)
                    ? ScreenState.TransitionOff
                    : ScreenState.Hidden;
            }
            else
            {
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1)
                    ? ScreenState.TransitionOn
                    : ScreenState.Active;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Moves the transition position along. Returns false once the transition is done.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            // Fraction of the transition covered this frame: 16.7 ms of a 500 ms transition is
            // about 0.033. A zero duration completes in one frame.
            float delta = time == TimeSpan.Zero
                ? 1f
                : (float) (gameTime.ElapsedGameTime.TotalMilliseconds/time.TotalMilliseconds);

            TransitionPosition += delta*direction;

            // Position is only clamped at the end. The call that reaches the end returns false,
            // which callers treat as the transition being finished.
            if ((direction < 0 && TransitionPosition <= 0f) || (direction > 0 && TransitionPosition >= 1f))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0f, 1f);
                return false;
            }

            return true;
        }

        #endregion
    }
}

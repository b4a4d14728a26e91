using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        List<MenuEntry> menuEntries = new List<MenuEntry>();
        /// <summary>
        /// Starts on the first entry. SelectedMenuEntry throws while the list is empty.
        /// </summary>
        int selectedEntry = 0;
        string menuTitle;

        #endregion

        #region Properties


        /// <summary>
        /// Gets or sets the offset for this menu screen.
        /// </summary>
        /// <value>
        /// The offset.
        /// </value>
        public Vector2 Offset { get; set; }
 


        /// <summary>
        /// My Own addition. To allow to change title color.
        /// </summary>
        /// <value>
        /// The color of the menu title.
        /// </value>
        public Color MenuTitleColor { get; set; }

        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected List<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }


        /// <summary>
        /// Gets or sets the name of the menu title.
        /// </summary>
        /// <value>
        /// The name of the menu title.
        /// </value>
        protected string MenuTitle
        {
            get { return menuTitle; }
            set { menuTitle = value; }
        }

        /// <summary>
        /// Gets the selected menu entry.
        /// </summary>
        /// <value>
        /// The selected menu entry.
        /// </value>
        public MenuEntry SelectedMenuEntry
        {
            get { return menuEntries[selectedEntry]; }
        }

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="menuTitle">The menu title.</param>
        protected MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
            MenuTitleColor = Color.White;
            // Half-second fades. These also delay removal after ExitScreen.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override bool HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // theoretically this should ALWAYS be true as HandleInput
            // is only called if screen is actively listening to input.
            if (IsActive)
            {
                //  We cast the null value to int to suppress an compiler warning.
                GamePadState currentState = input.currentGamePadStates[(int) (ControllingPlayer ?? 0)];
                // Repeats the base disconnect check because this override does not call
                // base.HandleInput. Returning straight away skips menu navigation for that frame.
                bool gamePadDisconnected = !currentState.IsConnected &&
                                           input.gamePadWasConnected[(int) (ControllingPlayer ?? 0)];

                if (gamePadDisconnected)
                {
                    ScreenManager.AddScreen(new ReconnectControllerScreen(), ControllingPlayer);
                    return true;
                }


                // Move to the previous menu entry?
                if (input.IsMenuUp(ControllingPlayer))
                {
                    // Moving past either end wraps round. With four entries, up from 0 goes to 3
                    // and down from 3 goes to 0.
                    selectedEntry--;

                    if (selectedEntry < 0)
                        selectedEntry = menuEntries.Count - 1;
                }

                if (input.IsMenuDown(ControllingPlayer))
                {
                    selectedEntry++;

                    if (selectedEntry >= menuEntries.Count)
                        selectedEntry = 0;
                }

                PlayerIndex index;
                // Select is checked before cancel, so only one of them acts in a frame.
                if (input.IsMenuSelect(ControllingPlayer, out index))
                {
                    OnSelectEntry(selectedEntry, index);
                }
                else if (input.IsMenuCancel(ControllingPlayer, out index))
                {
                    OnCancel(index);
                }
            }

            // Always reports the input as handled, even when the screen is not active.
            return true;
        }

        /// <summary>
        /// Called when a menu entry has been selected.
        /// </summary>
        /// <param name="entryIndex">Index of the entry index.</param>
        /// <param name="playerIndex">Index of the player.</param>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[selectedEntry].OnSelectEntry(playerIndex);
        }

        /// <summary>
        /// Called when the "back" action is given.. Usually triggers the 
        /// menu screen to exit.
        /// </summary>
        /// <param name="playerIndex">Player index.</param>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Called when the user cancels the menu.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            // Matches EventHandler<PlayerIndexEventArgs>, so it can be attached straight to a
            // MenuEntry's Selected event.
            OnCancel(e.PlayerIndex);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Allows the screen to run logic, such as updating the transition position.
        /// Unlike HandleInput, this method is called regardless of whether the screen
        /// is active, hidden, or in the middle of a transition.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                // No entry is highlighted while the screen is inactive, such as during fade-out or
                // while covered.
                bool isSelected = IsActive && (i == selectedEntry);
                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.MenuFont;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            Rectangle bounds = Microbes.Instance.GraphicsDevice.Viewport.Bounds;
            // Middle 80% of the viewport with a 10% margin. A 1280x720 viewport gives (128, 72,
            // 1024, 576).
            Rectangle displayRectangle = new Rectangle((int) (bounds.X + bounds.Width*0.1f), (int) (bounds.Y + bounds.Height*0.1f),
                (int) (bounds.Width*0.8f), (int) (bounds.Height*0.8f));

            Point rectTopLeft = displayRectangle.Location;
            int rectHeight = displayRectangle.Height;
            int rectWidth = displayRectangle.Width;

            // Entries start 10% across and 25% down that rectangle, plus Offset. That is (230.4,
            // 216) for 1280x720 with no offset.
            Vector2 position = new Vector2(rectTopLeft.X + (rectWidth * 0.1f), rectTopLeft.Y + (rectHeight * 0.25f)) + Offset;
                

            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)System.Math.Pow(TransitionPosition, 2);

            // Squaring eases the slide: position 0.5 moves only a quarter of the viewport width.
            // Entries come in from the left and leave to the right.
            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * viewport.Width;
            else
                position.X += transitionOffset * viewport.Width;
            

            // Draw each menu entry in turn.
            spriteBatch.Begin();


            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, position, isSelected, gameTime);

                // Entries are spaced 1.2 times their own height.
                position.Y += menuEntry.GetHeight(this)*1.2f;
            }

            // Make the menu title slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
          

            // Draw the menu title centered on the title.
            Vector2 titlePosition = new Vector2(rectTopLeft.X + (rectWidth / 2), rectTopLeft.Y + font.LineSpacing);
              
            // Using half the measured size as the origin centres the title on titlePosition. It is
            // drawn at 1.25 scale.
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            Color titleColor = MenuTitleColor;
            titleColor.A = TransitionAlpha;

            // The title rises up to 100 pixels during either transition.
            titlePosition.Y -= transitionOffset * 100;
            // The black shadow is drawn first, 2 pixels down-right, at full opacity while the
            // title itself fades.
            spriteBatch.DrawString(font, menuTitle, titlePosition + new Vector2(2,2), Color.Black, 0, titleOrigin, 1.25f, SpriteEffects.None, 0f);
            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0, titleOrigin, 1.25f, SpriteEffects.None, 0f);
    
            spriteBatch.End();   
        }


        #endregion
    }
}

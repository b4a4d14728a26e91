using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    class MenuEntry
    {
        #region Fields

        /// <summary>
        /// Runs from 0 (deselected) to 1 (fully selected); Update moves it toward the current
        /// selection state and it scales the pulse in Draw.
        /// </summary>
        float _selectionFade;



        #endregion

        #region Properties


        /// <summary>
        /// Gets or sets the color the text draws backdrop as.
        /// </summary>
        public Microsoft.Xna.Framework.Color EntrySelectedColor { get; set; }

        /// <summary>
        /// Gets or sets the color the text draws text as.
        /// </summary>
        public Microsoft.Xna.Framework.Color EntryDefaultColor { get; set; }

        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text { get; set; }

        #endregion

        #region Events


        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text)
        {
            Text = text;
            EntryDefaultColor = Microsoft.Xna.Framework.Color.White;
            EntrySelectedColor = Microsoft.Xna.Framework.Color.LightGreen;
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected,
                                                      GameTime gameTime)
        {
            // When the menu selection changes, entries gradually fade between
            // their selected and deselected appearance, rather than instantly
            // popping to the new state.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            // At fadeSpeed 4 per second a full fade takes a quarter second, e.g. 15 frames at 60
            // fps, and the clamp keeps the value in 0..1.
            if (isSelected)
                _selectionFade = System.Math.Min(_selectionFade + fadeSpeed, 1);
            else
                _selectionFade = System.Math.Max(_selectionFade - fadeSpeed, 0);
        }


        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position,
                                 bool isSelected, GameTime gameTime)
        {
            // Add in any selection effects...
            Microsoft.Xna.Framework.Color color = isSelected ? EntrySelectedColor : EntryDefaultColor;
            
            double time = gameTime.TotalGameTime.TotalSeconds;

            // Sin runs from -1 to 1, so pulsate stays in 0..2 and never shrinks the text below
            // normal size.
            float pulsate = (float)System.Math.Sin(time * 6) + 1;

            // Scale stays 1 when unselected; fully selected it swings between 1 and 1.1.
            float scale = 1 + pulsate * 0.05f * _selectionFade;

            // Modify the alpha to fade text out during transitions.
            color = new Microsoft.Xna.Framework.Color(color.R, color.G, color.B,
                                                       (int)screen.TransitionAlpha);

            // Draw text

            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.MenuFont;

            

            // The vertical origin at half the line spacing centres the text on position.Y, so the
            // caller passes the line's centre rather than its top.
            Vector2 origin = new Vector2(0, (float)(font.LineSpacing / 2));
            // The black copy drawn first, offset by two pixels, lies under the coloured text as a
            // drop shadow.
            spriteBatch.DrawString(font, Text, position + new Vector2(2,2), Microsoft.Xna.Framework.Color.Black,
                                   0, origin, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, Text, position, color, 0,
                                   origin, scale, SpriteEffects.None, 0);
        }


        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // This must match the font used in Draw, or the menu spaces entries wrongly.
            return screen.ScreenManager.MenuFont.LineSpacing;
        }


        #endregion

        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            // With no subscribers the event is null, so selecting such an entry does nothing.
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }


    }
}

using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Selvavan.Microbes
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields
        
        readonly string message;
        readonly bool includeUsageText;
        Texture2D buttonATexture;
        Texture2D buttonBTexture;

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion


        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        /// <param name="message"></param>
        public MessageBoxScreen(string message)
            : this(message, true)
        { }


        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// "A=ok, B=cancel" usage text prompt.
        /// </summary>
        /// <param name="message">The message to display.</param>
        /// <param name="includeUsageText">Whether to include the standard usages text.</param>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            this.includeUsageText = includeUsageText;
            this.message = message;

            // Popup, so screens beneath keep drawing under the darkened overlay.
            IsPopup = true;
            
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);            
        }
        
        
        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.MenuFont;
            
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2/3);
            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            // Widened by the full A-button width to leave room for the icon. This reads
            // buttonATexture even without usage text, so LoadContent must have run before the
            // first Draw.
            Vector2 textSize = font.MeasureString(message) + new Vector2(buttonATexture.Width, 0);
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            const int hPad = 32;
            const int vPad = 56;

            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                          (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2,
                                                          (int)textSize.Y + vPad * 2);
            // Fade the popup alpha during transitions.

            Color color = new Color(255, 255, 255, (int)TransitionAlpha);

            spriteBatch.Begin();
                
            // Draw the background rectangle.
            spriteBatch.Draw(ScreenManager.BackGroundTexture, backgroundRectangle, color);

            
            if (!includeUsageText)
            {
                spriteBatch.DrawString(font, message, textPosition, color);
            }
            else
            {
                Vector2 aPosition = textPosition;
                // Icons sit 10% of a line higher than the centred text position.
                aPosition.Y -= font.LineSpacing*0.1f;


                // Icons are drawn at half size and full opacity, so they do not fade with the box.
                spriteBatch.Draw(buttonATexture, aPosition, null, Color.White,
                    0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

                // Text starts just after the half-size icon and is raised 12 pixels to line up
                // with it.
                spriteBatch.DrawString(font, " " + message, aPosition + new Vector2(buttonATexture.Width*0.5f, -12),
                    color);

                // The Back prompt goes one line below the message.
                aPosition.Y += font.LineSpacing;

                spriteBatch.Draw(buttonBTexture, aPosition, null, Color.White,
                    0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

                spriteBatch.DrawString(font, " Back",aPosition + new Vector2(buttonBTexture.Width*0.5f, -12),
                    color);

            }


            spriteBatch.End();
        }
        
        public override bool HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            //  We cast the null value to int to suppress an compiler warning.
            GamePadState currentState = input.currentGamePadStates[(int)(ControllingPlayer ?? 0)];
            bool gamePadDisconnected = !currentState.IsConnected &&
                                       input.gamePadWasConnected[(int) (ControllingPlayer ?? 0)];

            // Unlike MenuScreen, this does not return after adding the reconnect screen, so select
            // and cancel are still checked this frame.
            if (gamePadDisconnected)
            {
                ScreenManager.AddScreen(new ReconnectControllerScreen(), ControllingPlayer);
            }

            // We can accept or cancel the menu with the enter key (grr, silly xbox controllers)
            // or call IsMenuCancel to see if the player pranged up on their controller and then
            // closes this menu.
            PlayerIndex playerIndex;

            // Handlers run before ExitScreen, so anything they add to the manager is already in
            // place while this box fades out.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }


            // Always reports the input as handled.
            return true;
        }

        public override void LoadContent()
        {
            buttonATexture = Microbes.Instance.Content.Load<Texture2D>("Textures/a");
            buttonBTexture = Microbes.Instance.Content.Load<Texture2D>("Textures/b");


        }
    }
}

/*
 * Popup shown while the controlling gamepad is disconnected. It dims the screens behind and draws
 * a centred message on a banner. AudioManager.Hush is set from LoadContent until UnloadContent.
 * The popup closes itself once the pad reads as connected, and HandleInput always returns true.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Selvavan.Microbes
{
  using System;

  internal class ReconnectControllerScreen : GameScreen
  {
    private const String MESSAGE = "Reconnect the controller.";
    private Texture2D _backgroundTexture;

    public ReconnectControllerScreen()
    {
      IsPopup = true;
      TransitionOnTime = TimeSpan.FromSeconds(0.2);
      TransitionOffTime = TimeSpan.FromSeconds(0.2);
    }

    public override void Draw(GameTime gameTime)
    {
      SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
      SpriteFont font = ScreenManager.MenuFont;

      // darken the background a little bit
      ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

      // Center the message text in the screen.
      Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
      var viewportSize = new Vector2(viewport.Width, viewport.Height);
      Vector2 textSize = font.MeasureString(MESSAGE);
      // The text is centred by halving the leftover space: a 1280x720 viewport and a 400x40
      // message give (440, 340).
      Vector2 textPosition = (viewportSize - textSize) / 2;

      // The background includes a border somewhat larger than the text itself.
      var rectangle = new Rectangle((int)textPosition.X - 32,
                                                (int)textPosition.Y - 64,
                                                (int)textSize.X + 64, (int)textSize.Y + 128);

      // Fade the popup alpha during transitions.
      Color color = new Color(255, 255, 255, (int)TransitionAlpha);

      // The banner extends 32 pixels past the text on each side and 64 above and below; both
      // banner and text fade with TransitionAlpha.
      spriteBatch.Begin();

      // Draw the background rectangle.
      spriteBatch.Draw(_backgroundTexture, rectangle, color);

      // Draw the message box text.
      spriteBatch.DrawString(font, MESSAGE, textPosition, color);

      spriteBatch.End();
    }

    public override bool HandleInput(InputState input)
    {
      if (input == null)
        throw new ArgumentNullException("input");

      // Without a controlling player, the pad at index 0 is checked.
      int playerIndex = (int)(ControllingPlayer.HasValue ?
                              ControllingPlayer.Value : 0);

      GamePadState gamePadState = input.currentGamePadStates[playerIndex];

      // ExitScreen is called on every input pass in which the pad reads as connected.
      if (gamePadState.IsConnected)
        ExitScreen();

      return true;
    }

    public override void LoadContent()
    {
      ContentManager content = ScreenManager.Game.Content;
      _backgroundTexture = content.Load<Texture2D>("Textures/banner");

      Microbes.AudioManager.Hush = true;
    }

    public override void UnloadContent()
    {
      Microbes.AudioManager.Hush = false;
    }
  }
}

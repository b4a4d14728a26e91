/*
 * Shows a scrolling credits roll whose shared state is the scroll offset _startLocation. Update
 * moves the roll up by a fixed step each frame while the screen is focused and uncovered. Draw
 * stacks the centred lines down from that offset. HandleInput returns to the main menu on Enter or
 * A once exit is allowed. With exitAnyTime, exit is allowed from the start; otherwise it is
 * allowed only after the roll reaches END_LOCATION, and the footer prompt appears only while exit
 * is allowed.
 */
namespace Selvavan.Microbes
{
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Content;
  using Microsoft.Xna.Framework.Graphics;
  using Microsoft.Xna.Framework.Input;
  using System.Xml.Serialization;

  public class CreditsScreen : GameScreen
  {
    /// <summary>
    /// Offset where scrolling stops. From 100 at speed 3 this takes 664 updates and ends at 100 -
    /// 3*664 = -1892; at speed 2 it takes 995 updates and lands exactly on -1890.
    /// </summary>
    private const int END_LOCATION = -1890;

    private readonly Texture2D _buttonATexture;
    private readonly Texture2D _black;

    private readonly bool _exitAnyTime;
    /// <summary>
    /// Per-screen manager created by LoadContent and unloaded by UnloadContent; the two textures
    /// come from Microbes.Instance.Content instead.
    /// </summary>
    private ContentManager _content;

    private readonly string[] _credits = {
                                           "PROGRAMMING TEAM",
                                           "LUMEN WORKS",
                                           string.Empty,
                                           "Alex Morgan",
                                           "Jamie Reed",
                                           "Sam Porter",
                                           string.Empty, string.Empty,

                                           "ART TEAM",
                                           "COBALT PIXEL",
                                           string.Empty,
                                           "Taylor Quinn",
                                           "Casey Lane",
                                           "Robin Hale",
                                           "Drew Ellis",
                                           string.Empty, string.Empty,

                                           "MUSIC",
                                           string.Empty,
                                           "Harbor Sound",
                                           "(www.harborsound.example)",
                                           string.Empty, string.Empty,

                                           "ADDITIONAL SOUND ASSETS",
                                           string.Empty,
                                           "Riley Stone",
                                           "(www.soundbible.com)",
                                           string.Empty, string.Empty, string.Empty, string.Empty,


                                           "Come Visit Us",
                                           "On The Web",
                                           "www.lumenworks.example",
                                           "www.cobaltpixel.example",
                                           string.Empty,

                                           "Copyright (c) 2011",
                                           "Lumen Works & Cobalt Pixel"
                                         };

    private int _startLocation = 100;
    private readonly int _creditSpeed = 1;

    public CreditsScreen(bool exitAnyTime)
    {
      _exitAnyTime = exitAnyTime;
      _black = Microbes.Instance.Content.Load<Texture2D>("Textures/transparentBlack");
      _buttonATexture = Microbes.Instance.Content.Load<Texture2D>("Textures/a");
      // TextColor is used only for the footer prompt; the credit lines are always drawn white.
      TextColor = Color.White;
      // The roll moves faster (3) when the player must wait for it than when they may leave at any
      // time (2).
      _creditSpeed = exitAnyTime ? 2 : 3;
    }

    public Color TextColor { get; set; }
    private bool CanExit { get { return _exitAnyTime || !(_startLocation > END_LOCATION); } }

    public override void Draw(GameTime gameTime)
    {
      SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
      SpriteFont font = Microbes.ScreenManager.CreditFont;

      spriteBatch.Begin();

      float yOffset = 0;
      Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
      var cx = viewport.Width / 2.0f;
      foreach (string credit in _credits)
      {
        Vector2 size = font.MeasureString(credit);
        // Each line is centred by subtracting half its measured width from the viewport's middle
        // x.
        spriteBatch.DrawString(font, credit, new Vector2(cx - size.X / 2.0f, _startLocation + yOffset), Color.White);
        // A line whose measured height is zero still advances 40 pixels.
        yOffset += size.Y == 0 ? 40 : size.Y;
      }

      if (CanExit)
      {
        // Footer
        spriteBatch.Draw(_black, new Rectangle(0, 600, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height - 600), Color.White);
        // A dark strip covers everything from y=600 down. The spaces after "Press" leave room for
        // the A button icon, which is drawn at x = 128 + width of "Press " and at 0.6 scale.
        spriteBatch.DrawString(ScreenManager.MenuFont, "Press     to return to the Menu", new Vector2(128, 600), TextColor);
        Vector2 size = ScreenManager.MenuFont.MeasureString("Press ");
        spriteBatch.Draw(_buttonATexture, new Vector2(128 + size.X, 610), null, Color.White, 0, Vector2.Zero, .6f, SpriteEffects.None, 0);
      }
      spriteBatch.End();
    }

    public override bool HandleInput(InputState input)
    {
      if (CanExit)
      {
        PlayerIndex ignore;
        if (input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out ignore) ||
                input.IsNewButtonPress(Buttons.A, ControllingPlayer, out ignore))
        {
          // Swaps to a background screen and the main menu through the loading screen;
          // base.HandleInput still runs afterward.
          LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new BackgroundScreen(), new MainMenuScreen());
        }
      }

      return base.HandleInput(input);
    }

    public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
      // Scrolling pauses while another screen has focus or covers this one, and stops once the
      // offset is at or below END_LOCATION.
      if (!otherScreenHasFocus && !coveredByOtherScreen && _startLocation > END_LOCATION)
      {
        _startLocation -= _creditSpeed;
      }
      base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
    }

    public override void LoadContent()
    {
      if (_content == null)
      {
        _content = new ContentManager(ScreenManager.Game.Services, "Content");
      }
    }

    public override void UnloadContent()
    {
      // Relies on LoadContent having run first, since _content is null until then.
      _content.Unload();
    }
  }
}

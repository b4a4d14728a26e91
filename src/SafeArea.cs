/*
 * Drawable component that, while the static Visible flag is on, stretches a test-pattern texture
 * over the whole viewport. Its sprite batch and texture are created in LoadContent, which has to
 * run before any visible Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Selvavan.Microbes
{
    public class SafeArea : DrawableGameComponent
    {
        /// <summary>
        /// Static, so one switch controls every SafeArea instance.
        /// </summary>
        public static bool Visible { get; set; }

        private SpriteBatch _spriteBatch;
        private Texture2D _totalAreaTexture;

        public SafeArea(Game game) : base(game)
        {
        }

        public override void Draw(GameTime gameTime)
        {
            // The base Draw runs first, even when the pattern is hidden.
            base.Draw(gameTime);

            if (!Visible)
            {
                return;
            }

            Viewport viewport = Microbes.Instance.GraphicsDevice.Viewport;
            Rectangle totalArea = viewport.Bounds;

            _spriteBatch.Begin();
            _spriteBatch.Draw(_totalAreaTexture, totalArea, Color.White);
            _spriteBatch.End();
        }

        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(Microbes.Instance.GraphicsDevice);
            _totalAreaTexture = Microbes.Instance.Content.Load<Texture2D>("Textures/testPattern1280x720");
            base.LoadContent();
        }
    }
}

/*
 * A drawable game object with one texture. Setting TextureFileName loads the texture through the
 * level content manager. Draw renders it about its centre with the object's rotation and colour,
 * and with the object's scale multiplied by the scale passed in. The constructor can shift the
 * position so the given point becomes the top-left corner rather than the centre.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selvavan.Math;

namespace Selvavan.Microbes
{
    public class StaticSprite : GameObject, IDrawableObject
    {
        protected Texture2D _texture;

        public string TextureFileName
        {
            set { _texture = GameplayScreen.LevelContent.Load<Texture2D>(value); }
        }

        public int DrawOrder { get; set; }

        public Color Color { get; set; }

        public StaticSprite(string textureFilename, Vector2 position, float rotation, float scale, bool offsetToCentre)
            : base(position, rotation, scale)
        {
            TextureFileName = textureFilename;
            // The texture is loaded first because this shift uses its size: a 64-pixel texture at
            // scale 1 moves by 32 in each axis.
            if (!offsetToCentre) 
                Position += new Vector2(_texture.Width, _texture.Height)*scale/2f;
            Color = Color.White;
        }

        public virtual void Draw(GameTime gameTime, float scale, Vector2 position)
        {
            var spriteBatch = Microbes.ScreenManager.SpriteBatch;
            var origin = new Vector2(_texture.Width/2f, _texture.Height/2f);
            // Each call begins and ends its own sprite batch.
            spriteBatch.Begin();
                spriteBatch.Draw(_texture, position, null,
                                 Color, Rotation, origin, Scale*scale, SpriteEffects.None, 0);
            spriteBatch.End();
        }
    }
}

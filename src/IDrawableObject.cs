/*
 * A game object that can be drawn, sorted by DrawOrder.
 */
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
    public interface IDrawableObject : IGameObject
    {
        int DrawOrder { get; }

        void Draw(GameTime gameTime, float scale, Vector2 position);
    }
}

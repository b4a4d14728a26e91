/*
 * An object that BarrierManager.Collide can test by its circle and move by writing Position.
 */
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes
{
    public interface IHaveCollisionCircle
    {
        Vector2 Position { get; set; }

        Circle CollisionCircle { get; }

        void AddArea(float area);
    }
}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selvavan.Math;

namespace Selvavan.Microbes
{
    /// <summary>
    /// A static obstacle that can be binned, collided with, drawn and tested against lines.
    /// </summary>
    public interface IBarrier
    {
        string Name { get; set; }
        bool Disabled { get; set; }

        /// <summary>
        /// A cheap overlap test. GetCollisionInfo is called only after this returns true.
        /// </summary>
        bool OverLaps(Circle circle);

        /// <summary>
        /// BarrierManager uses NewPosition1 of the result as the corrected position of the circle.
        /// </summary>
        CollisionInfo GetCollisionInfo(Circle circle);

        /// <summary>
        /// Used only to choose bins when the barrier is added, so a later change to it is not
        /// reflected in the bins.
        /// </summary>
        Rectangle BoundingRectangle { get; }

        Color Color { get; }

        int Weight { get; }

        int DrawOrder { get; }

        /// <summary>
        /// The point Draw is handed on screen: a line's start, a circle's centre.
        /// </summary>
        Vector2 Position { get; }

        void Draw(GameTime gameTime, float scale, Vector2 position);

        bool Intersects(Line line);

        bool Intersection(Line line, out Vector2 intersectionPoint);
    }
}

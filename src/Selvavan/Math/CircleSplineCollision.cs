using Microsoft.Xna.Framework;

namespace Selvavan.Math
{
    /// <summary>
    /// Pushes a circle out of a spline.
    /// </summary>
    public static class CircleSplineCollision
    {
        /// <summary>
        /// Pushes the circle out of each of the spline's lines in turn, each from where the last
        /// left it. The spline does not move: NewPosition2 is its start.
        /// </summary>
        public static CollisionInfo CalculateCollision(Circle circle, Spline spline)
        {
            Vector2 centre = circle.Position;
            foreach (Line line in spline.Lines)
            {
                centre = CircleLineCollision.PushOut(centre, circle.Radius, line);
            }

            return new CollisionInfo(centre, spline.Lines[0].Start);
        }
    }
}

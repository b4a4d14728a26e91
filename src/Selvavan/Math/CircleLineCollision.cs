using Microsoft.Xna.Framework;

namespace Selvavan.Math
{
    /// <summary>
    /// Pushes a circle out of a line segment.
    /// </summary>
    public static class CircleLineCollision
    {
        /// <summary>
        /// Moves the circle's centre to one radius from the nearest point of the segment, on the
        /// side it is on. The line does not move: NewPosition2 is its start.
        /// </summary>
        public static CollisionInfo CalculateCollision(Circle circle, Line line)
        {
            return new CollisionInfo(PushOut(circle.Position, circle.Radius, line), line.Start);
        }

        internal static Vector2 PushOut(Vector2 centre, float radius, Line line)
        {
            Vector2 nearest = line.ClosestPoint(centre);
            Vector2 away = centre - nearest;
            float distance = away.Length();
            if (distance >= radius)
            {
                return centre;
            }

            if (distance > 0)
            {
                away /= distance;
            }
            else
            {
                // The centre lies on the segment: it has no side, so take the left normal.
                away = line.Direction == Vector2.Zero
                    ? Vector2.UnitX
                    : Vector2.Normalize(new Vector2(-line.Direction.Y, line.Direction.X));
            }

            return nearest + away * radius;
        }
    }
}

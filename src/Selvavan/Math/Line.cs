using Microsoft.Xna.Framework;

namespace Selvavan.Math
{
    /// <summary>
    /// A line segment from Start to Start + Direction. Direction is the offset to the end point,
    /// not a unit vector.
    /// </summary>
    public class Line
    {
        public Line(Vector2 start, Vector2 direction)
        {
            Start = start;
            Direction = direction;
        }

        public Vector2 Start { get; private set; }

        public Vector2 Direction { get; private set; }

        /// <summary>
        /// True when the two segments cross; point is where. Parallel segments never intersect.
        /// </summary>
        public bool Intersects(Line other, out Vector2 point)
        {
            point = Vector2.Zero;
            float denominator = Cross(Direction, other.Direction);
            if (denominator == 0)
            {
                return false;
            }

            Vector2 startOffset = other.Start - Start;
            float t = Cross(startOffset, other.Direction) / denominator;
            float u = Cross(startOffset, Direction) / denominator;
            if (t < 0 || t > 1 || u < 0 || u > 1)
            {
                return false;
            }

            point = Start + t * Direction;
            return true;
        }

        /// <summary>
        /// True when any point of the segment lies inside the circle; point is the first such
        /// point going from Start: Start itself when it is inside, else where the segment enters.
        /// </summary>
        public bool CollisionPoint(Circle circle, out Vector2 point)
        {
            point = Vector2.Zero;
            Vector2 fromCentre = Start - circle.Position;
            float c = fromCentre.LengthSquared() - circle.Radius * circle.Radius;
            if (c <= 0)
            {
                point = Start;
                return true;
            }

            // Solves |Start + t Direction - centre|^2 = r^2 for the entry t.
            float a = Direction.LengthSquared();
            float b = 2 * Vector2.Dot(Direction, fromCentre);
            float discriminant = b * b - 4 * a * c;
            if (a == 0 || discriminant < 0)
            {
                return false;
            }

            float t = (-b - (float)System.Math.Sqrt(discriminant)) / (2 * a);
            if (t < 0 || t > 1)
            {
                return false;
            }

            point = Start + t * Direction;
            return true;
        }

        /// <summary>
        /// The point of the segment nearest to a point.
        /// </summary>
        internal Vector2 ClosestPoint(Vector2 point)
        {
            float lengthSquared = Direction.LengthSquared();
            if (lengthSquared == 0)
            {
                return Start;
            }

            float t = MathHelper.Clamp(Vector2.Dot(point - Start, Direction) / lengthSquared, 0, 1);
            return Start + t * Direction;
        }

        private static float Cross(Vector2 a, Vector2 b)
        {
            return a.X * b.Y - a.Y * b.X;
        }
    }
}

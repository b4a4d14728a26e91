using Microsoft.Xna.Framework;

namespace Selvavan.Math
{
    /// <summary>
    /// A circle in world units. A class, so owners can keep one instance and move or resize it
    /// through its properties; every member reads Position and Radius at call time.
    /// </summary>
    public class Circle
    {
        public Circle(Vector2 position, float radius)
        {
            Position = position;
            Radius = radius;
        }

        public Vector2 Position { get; set; }

        public float Radius { get; set; }

        public float RadiusSquared
        {
            get { return Radius * Radius; }
        }

        /// <summary>
        /// pi r^2; the game uses it as mass.
        /// </summary>
        public float Area
        {
            get { return MathHelper.Pi * Radius * Radius; }
        }

        /// <summary>
        /// True when the centres are closer than the sum of the radii.
        /// </summary>
        public bool Overlaps(Circle other)
        {
            return Vector2.Distance(Position, other.Position) < Radius + other.Radius;
        }

        /// <summary>
        /// How far the circles reach into each other: the sum of the radii less the distance
        /// between the centres. Positive only when they overlap.
        /// </summary>
        public float Overlap(Circle other)
        {
            return Radius + other.Radius - Vector2.Distance(Position, other.Position);
        }

        /// <summary>
        /// True when any point of the line segment lies inside the disc.
        /// </summary>
        public bool Intersects(Line line)
        {
            Vector2 point;
            return line.CollisionPoint(this, out point);
        }
    }
}

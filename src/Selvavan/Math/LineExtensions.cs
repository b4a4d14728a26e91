using Microsoft.Xna.Framework;

namespace Selvavan.Math
{
    /// <summary>
    /// Lets Line.CollisionPoint be called with a ref point as well as an out point; C# cannot
    /// overload a method on ref against out.
    /// </summary>
    public static class LineExtensions
    {
        /// <summary>
        /// The same test as <see cref="Line.CollisionPoint(Circle, out Vector2)"/>.
        /// </summary>
        public static bool CollisionPoint(this Line line, Circle circle, ref Vector2 point)
        {
            return line.CollisionPoint(circle, out point);
        }
    }
}

using Microsoft.Xna.Framework;

namespace Selvavan.Math
{
    /// <summary>
    /// Separates two overlapping circles.
    /// </summary>
    public static class CircleCircleCollision
    {
        /// <summary>
        /// Pushes the circles apart along the line between their centres until they just touch.
        /// The push is shared by area, so the larger circle moves less; a circle barrier, which
        /// keeps its place, is usually the larger. Equal centres are pushed apart along +X.
        /// </summary>
        public static CollisionInfo CalculateCollision(Circle circle1, Circle circle2)
        {
            Vector2 offset = circle2.Position - circle1.Position;
            float distance = offset.Length();
            float overlap = circle1.Radius + circle2.Radius - distance;
            if (overlap <= 0)
            {
                return new CollisionInfo(circle1.Position, circle2.Position);
            }

            Vector2 normal = distance > 0 ? offset / distance : Vector2.UnitX;
            float totalArea = circle1.Area + circle2.Area;
            float share1 = totalArea > 0 ? circle2.Area / totalArea : 0.5f;
            return new CollisionInfo(circle1.Position - normal * overlap * share1,
                circle2.Position + normal * overlap * (1 - share1));
        }
    }
}

using Microsoft.Xna.Framework;

namespace Selvavan.Math
{
    /// <summary>
    /// Angle and vector helpers. Angles are radians, 0 along +X, growing toward +Y.
    /// </summary>
    public static class Math
    {
        /// <summary>
        /// The unit vector pointing at the angle.
        /// </summary>
        public static Vector2 VectorFromAngle(float angle)
        {
            return new Vector2((float)System.Math.Cos(angle), (float)System.Math.Sin(angle));
        }

        /// <summary>
        /// The angle the vector points at, in [-pi, pi].
        /// </summary>
        public static float AngleFromVector(Vector2 vector)
        {
            return (float)System.Math.Atan2(vector.Y, vector.X);
        }

        /// <summary>
        /// The signed angle to turn from one vector to the other, in [-pi, pi]; 0 when either is zero.
        /// </summary>
        public static float AngleBetweenVectors(Vector2 from, Vector2 to)
        {
            return (float)System.Math.Atan2(from.X * to.Y - from.Y * to.X, Vector2.Dot(from, to));
        }

        /// <summary>
        /// The signed angle to turn from one angle to the other, wrapped to [-pi, pi].
        /// </summary>
        public static float AngleBetweenAngles(float from, float to)
        {
            return MathHelper.WrapAngle(to - from);
        }

        /// <summary>
        /// True when any part of a target circle lies within viewDistance of position and inside
        /// the cone of full width viewAngle centred on rotation. Nothing is seen when viewDistance
        /// is 0. Walls are not considered.
        /// </summary>
        public static bool InView(Vector2 position, float rotation, float viewAngle, float viewDistance, Vector2 target, float targetRadius)
        {
            Vector2 offset = target - position;
            float distance = offset.Length();
            if (viewDistance <= 0 || distance - targetRadius >= viewDistance)
            {
                return false;
            }

            if (distance <= targetRadius)
            {
                return true;
            }

            // The target's own angular half-width widens the cone.
            float halfWidth = viewAngle / 2 + (float)System.Math.Asin(targetRadius / distance);
            return System.Math.Abs(AngleBetweenAngles(rotation, AngleFromVector(offset))) <= halfWidth;
        }

        /// <summary>
        /// The projection of vector onto the direction of onto; zero when onto is zero.
        /// </summary>
        public static Vector2 ProjectVector(Vector2 vector, Vector2 onto)
        {
            float lengthSquared = onto.LengthSquared();
            if (lengthSquared == 0)
            {
                return Vector2.Zero;
            }

            return onto * (Vector2.Dot(vector, onto) / lengthSquared);
        }
    }
}

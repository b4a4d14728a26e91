using Microsoft.Xna.Framework;

namespace Selvavan.Math
{
    /// <summary>
    /// The result of resolving a collision between two shapes.
    /// </summary>
    public struct CollisionInfo
    {
        public CollisionInfo(Vector2 newPosition1, Vector2 newPosition2) : this()
        {
            NewPosition1 = newPosition1;
            NewPosition2 = newPosition2;
        }

        /// <summary>
        /// The corrected centre of the first shape.
        /// </summary>
        public Vector2 NewPosition1 { get; private set; }

        /// <summary>
        /// The corrected position of the second shape.
        /// </summary>
        public Vector2 NewPosition2 { get; private set; }
    }
}

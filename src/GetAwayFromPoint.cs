/*
 * Level goal met once the player's collision circle no longer overlaps a circle around a fixed
 * point. The point and distance are stored as that circle and read back through TargetPoint and
 * Distance. Success is worked out on each read, so Update has nothing to do.
 */
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes
{
    public class GetAwayFromPoint : LevelSuccessEvaluator
    {
        public Vector2 TargetPoint
        {
            get { return _targetCircle.Position; }
        }

        private Circle _targetCircle { get; set; }

        public float Distance
        {
            get { return _targetCircle.Radius; }
        }

        /// <summary>
        /// Default goal: the origin, with a radius of 10.
        /// </summary>
        public GetAwayFromPoint()
            : this(Vector2.Zero, 10)
        {
        }

        public GetAwayFromPoint(Vector2 targetPoint, float distance)
        {
            _targetCircle = new Circle(targetPoint, distance);
        }

        public override bool Success
        {
            get { return !GameplayScreen.PlayerGork.CollisionCircle.Overlaps(_targetCircle); }
        }

        public override void Update(GameTime gameTime)
        {
        }

        public override Vector2? GoalPosition
        {
            get
            {
                // The marker points at the point to get away from.
                return TargetPoint;
            }
        }

        public override string GoalText
        {
            get { return "Get Away"; }
        }
    }
}

/*
 * Level goal that is met when the player's collision circle overlaps a fixed target circle. It
 * needs no per-frame work and exposes the target as the goal position for display.
 */
using System;
using Microsoft.Xna.Framework;
using Selvavan.Math;
using Selvavan.Microbes;

namespace Selvavan.Microbes
{    
    public class GetToPoint : LevelSuccessEvaluator
    {
        public Vector2 TargetPoint { get { return _targetCircle.Position; } }
        public float Distance { get { return _targetCircle.Radius; } }
        Circle _targetCircle;
     
        /// <summary>
        /// The default goal is a 10-unit circle at the origin.
        /// </summary>
        public GetToPoint() : this(Vector2.Zero, 10f) { }

        public GetToPoint(Vector2 targetPoint, float marginOfError)
        {
            _targetCircle = new Circle(targetPoint, marginOfError);
        }

        public override bool Success
        {
            get
            {
                return GameplayScreen.PlayerGork.CollisionCircle.Overlaps(_targetCircle);
            }
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
        }

        public override Vector2? GoalPosition
        {
            get
            {
                return TargetPoint;
            }
        }

        public override string GoalText
        {
            get
            {
                // The distance is truncated down to a multiple of 100: 1234.5 units shows as 1200,
                // and anything under 100 shows as 0.
                return "Distance to goal: " + (int)(Vector2.Distance(TargetPoint, GameplayScreen.PlayerGork.Position) / 100f) * 100;
            }
        }
    }
}

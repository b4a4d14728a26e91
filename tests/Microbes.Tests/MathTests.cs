/*
 * Checks Math.Math and CircleCircleCollision with hand-worked numbers: view cones, wrapped angle
 * differences and the separation of overlapping circles.
 */
using Microsoft.Xna.Framework;
using Selvavan.Math;
using Xunit;

namespace Selvavan.Microbes.Tests
{
    /// <summary>
    /// The geometry enemies see, turn and bump with.
    /// </summary>
    public class MathTests
    {
        /// <summary>
        /// A viewer at the origin facing along rotation, with a cone a quarter of pi wide and a
        /// target of radius 5.
        /// </summary>
        [Theory]
        [InlineData(0f, 50f, 10f, 100f, true)]
        [InlineData(0f, 50f, 40f, 100f, false)]
        [InlineData(0f, 110f, 0f, 100f, false)]
        [InlineData(0f, 3f, 0f, 0f, false)]
        [InlineData(3.1f, -60f, -3f, 100f, true)]
        public void InViewSeesOnlyWithinTheConeAndDistance(float rotation, float x, float y, float viewDistance, bool seen)
        {
            // (50,10) lies about 0.2 rad off the facing, so it is inside. (50,40) lies about 0.67
            // rad off, outside a cone a quarter of pi wide. (110,0) is past the distance of 100,
            // and distance 0 sees nothing. Rotation 3.1 sees (-60,-3), about 0.09 rad away across
            // the wrap at pi.
            Assert.Equal(seen, Math.Math.InView(Vector2.Zero, rotation, MathHelper.PiOver4, viewDistance, new Vector2(x, y), 5));
        }

        [Theory]
        [InlineData(0f, 1f, 1f)]
        [InlineData(3f, -3f, 0.2831853f)]
        [InlineData(-3f, 3f, -0.2831853f)]
        public void AngleDifferencesTakeTheShortWayRound(float from, float to, float expected)
        {
            // From 3 to -3 the raw difference is -6; the short way is -6 + 2π ≈ 0.2832, and the
            // vector form must agree in sign.
            Assert.Equal(expected, Math.Math.AngleBetweenAngles(from, to), 4);
            Assert.Equal(expected, Math.Math.AngleBetweenVectors(Math.Math.VectorFromAngle(from), Math.Math.VectorFromAngle(to)), 4);
        }

        [Fact]
        public void TurningTowardAZeroVectorDoesNotTurn()
        {
            Assert.Equal(0f, Math.Math.AngleBetweenVectors(Math.Math.VectorFromAngle(1f), Vector2.Zero));
        }

        [Theory]
        [InlineData(10f, 0f)]
        [InlineData(0f, 0f)]
        public void OverlappingCirclesArePushedApartUntilTheyTouch(float x2, float y2)
        {
            var first = new Circle(Vector2.Zero, 10);
            var second = new Circle(new Vector2(x2, y2), 10);

            CollisionInfo info = CircleCircleCollision.CalculateCollision(first, second);

            // With x2 = 10 the circles overlap by 10; with x2 = 0 the centres coincide. Either way
            // they must end 20 apart along the x axis.
            Assert.Equal(20, Vector2.Distance(info.NewPosition1, info.NewPosition2), 3);
            Assert.Equal(0, info.NewPosition1.Y);
            Assert.True(info.NewPosition1.X < 0 && info.NewPosition2.X > x2);
        }
    }
}

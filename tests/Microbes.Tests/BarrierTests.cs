/*
 * Checks BarrierManager against straight, curved and circular walls. Each test builds a new
 * manager holding only its own barriers, then asks Collide to push bodies out of them or asks
 * Intersection for the first point a line of sight meets.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Selvavan.Math;
using Xunit;

namespace Selvavan.Microbes.Tests
{
    /// <summary>
    /// Walls as the level builds them: barriers in a BarrierManager, which pushes circles out of
    /// them and cuts lines of sight at them.
    /// </summary>
    public class BarrierTests
    {
        /// <summary>
        /// A thing with a collision circle, as the player and enemies are to BarrierManager.
        /// </summary>
        private class Body : IHaveCollisionCircle
        {
            public Body(Vector2 position, float radius)
            {
                CollisionCircle = new Circle(position, radius);
            }

            /// <summary>
            /// Position reads and writes the centre of CollisionCircle, so a push the manager gives
            /// the circle is what the asserts read back.
            /// </summary>
            public Vector2 Position
            {
                get { return CollisionCircle.Position; }
                set { CollisionCircle.Position = value; }
            }

            public Circle CollisionCircle { get; private set; }

            /// <summary>
            /// Left empty: these tests look only at where bodies end up.
            /// </summary>
            public void AddArea(float area)
            {
            }
        }

        /// <summary>
        /// Each call makes a new manager, so no test sees another's walls.
        /// </summary>
        private static BarrierManager Manager(params IBarrier[] barriers)
        {
            var manager = new BarrierManager(1000, 1000, 2);
            foreach (var barrier in barriers)
            {
                manager.AddBarrier(barrier);
            }

            return manager;
        }

        /// <summary>
        /// A horizontal wall along y = 100 from x = 0 to 200, as a line or as a spline; the last
        /// spline is one segment drawn right to left from x = 900.
        /// </summary>
        public static IEnumerable<object[]> Walls()
        {
            // The second vector is the offset to the far end: (0,100) plus (200,0) ends at
            // (200,100).
            yield return new object[] { new LineBarrier(new Vector2(0, 100), new Vector2(200, 0), Color.White, 1, 1) };
            yield return new object[]
            {
                new SplineBarrier(new List<Vector2> { new Vector2(-100, 100), new Vector2(0, 100), new Vector2(200, 100), new Vector2(300, 100) },
                    10, Color.White, 1, "spline")
            };
            // Drawn from x = 900 down to 0, so the pushes must not depend on which way the wall
            // runs.
            yield return new object[]
            {
                new SplineBarrier(new List<Vector2> { new Vector2(1000, 100), new Vector2(900, 100), new Vector2(0, 100), new Vector2(-100, 100) },
                    1, Color.White, 1, "leftward")
            };
        }

        [Theory]
        [MemberData(nameof(Walls))]
        public void WallPushesAnOverlappingCircleOutOnItsOwnSideAndLetsOthersBe(IBarrier wall)
        {
            var manager = Manager(wall);
            var above = new Body(new Vector2(100, 95), 10);
            var below = new Body(new Vector2(50, 104), 10);
            var clear = new Body(new Vector2(100, 80), 10);

            // Radius 10 against the wall at y = 100: above at y = 95 must end at 90, below at 104
            // must end at 110, both just touching; clear at y = 80 is 20 away and stays put. X
            // never changes, so the push is straight across the wall.
            Assert.True(manager.Collide(above));
            Assert.True(manager.Collide(below));
            Assert.False(manager.Collide(clear));

            Assert.Equal(100, above.Position.X, 3);
            Assert.Equal(90, above.Position.Y, 3);
            Assert.Equal(50, below.Position.X, 3);
            Assert.Equal(110, below.Position.Y, 3);
            Assert.Equal(new Vector2(100, 80), clear.Position);
        }

        [Fact]
        public void CircleWallPushesACircleAwayAlongTheLineOfCentres()
        {
            var manager = Manager(new CircleBarrier(new Vector2(300, 300), 50, Color.White, 1, 1));
            // Centres 60 apart against radii summing to 70, an overlap of 10; the body sits
            // straight above the centre, so a push along the line of centres keeps X at 300 and
            // lowers Y.
            var body = new Body(new Vector2(300, 240), 20);

            Assert.True(manager.Collide(body));

            Assert.Equal(300, body.Position.X, 3);
            Assert.True(body.Position.Y < 240);
        }

        [Fact]
        public void LineOfSightStopsAtTheWallNearestItsStart()
        {
            var manager = Manager(
                new LineBarrier(new Vector2(100, 0), new Vector2(0, 200), Color.White, 1, 1),
                new LineBarrier(new Vector2(200, 0), new Vector2(0, 200), Color.White, 1, 1),
                new CircleBarrier(new Vector2(500, 100), 50, Color.White, 1, 1));
            Vector2 hit;

            // The walls run x = 100 and x = 200 from y = 0 to 200, and the circle spans x 450 to
            // 550. Sight from (0,100) meets x = 100 first, and the reverse meets x = 200 first.
            // From (700,100) it meets the circle's near edge at 550. Along y = 300 it passes
            // beyond every barrier.
            Assert.True(manager.Intersection(new Vector2(0, 100), new Vector2(300, 100), out hit));
            Assert.Equal(new Vector2(100, 100), hit);
            Assert.True(manager.Intersection(new Vector2(300, 100), new Vector2(0, 100), out hit));
            Assert.Equal(new Vector2(200, 100), hit);
            Assert.True(manager.Intersection(new Vector2(700, 100), new Vector2(300, 100), out hit));
            Assert.Equal(550, hit.X, 3);
            Assert.False(manager.Intersection(new Vector2(0, 300), new Vector2(700, 300), out hit));
        }

        [Fact]
        public void LineOfSightStopsAtTheNearerCrossingOfACurvedWall()
        {
            // The spline runs (0,0) -> (100,200) -> (200,0), crossing y = 100 twice.
            var manager = Manager(new SplineBarrier(new List<Vector2>
            {
                new Vector2(0, -100), new Vector2(0, 0), new Vector2(100, 200), new Vector2(200, 0), new Vector2(200, -100)
            }, 10, Color.White, 1, "curve"));
            Vector2 hit;

            // Only the nearer of the two crossings counts: from the left it lies left of the peak
            // at x = 100, and from the right it lies right of it.
            Assert.True(manager.Intersection(new Vector2(-50, 100), new Vector2(250, 100), out hit));
            Assert.True(hit.X < 100);
            Assert.Equal(100, hit.Y, 3);
            Assert.True(manager.Intersection(new Vector2(250, 100), new Vector2(-50, 100), out hit));
            Assert.True(hit.X > 100);
            Assert.Equal(100, hit.Y, 3);
        }
    }
}

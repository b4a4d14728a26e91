using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xunit;

namespace Selvavan.Microbes.Tests
{
    /// <summary>
    /// Sight and routes for a mover of some width among the level's walls.
    /// </summary>
    [Collection("Game statics")]
    public class PathTests
    {
        /// <summary>
        /// A wall beside the line of travel blocks a mover as wide as to touch it, and only that.
        /// </summary>
        [Fact]
        public void WallBesideTheLineBlocksOnlyAMoverWideEnoughToTouchIt()
        {
            Microbes.BarrierManager = new BarrierManager(400, 400, 4);
            Microbes.BarrierManager.AddBarrier(new LineBarrier(new Vector2(50, 105), new Vector2(0, 15), Color.White, 1, 3));

            Assert.True(PathManager.IsBlocked(new Vector2(0, 100), new Vector2(100, 100), 10f));
            Assert.False(PathManager.IsBlocked(new Vector2(0, 100), new Vector2(100, 100), 2f));
        }

        /// <summary>
        /// Smoothing keeps a route whose next point lies out of sight, up to its target.
        /// </summary>
        [Fact]
        public void SmoothingKeepsARouteWhoseNextPointIsOutOfSight()
        {
            Microbes.BarrierManager = new BarrierManager(400, 400, 4);
            Microbes.BarrierManager.AddBarrier(new LineBarrier(new Vector2(100, 0), new Vector2(0, 200), Color.White, 1, 3));
            var route = new Queue<Vector2>(new[] { new Vector2(150, 100), new Vector2(150, 300) });

            var path = PathManager.SmoothPath(new Vector2(50, 100), route, 5f);

            Assert.Equal(new[] { new Vector2(150, 100), new Vector2(150, 300) }, path.ToArray());
        }
    }
}

using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Selvavan.Microbes.Tests
{
    /// <summary>
    /// Calls the game makes in a shorter form than the member they reach.
    /// </summary>
    [Collection("Game statics")]
    public class CallTests
    {
        /// <summary>
        /// The pursuers' three-argument PathManager.Path keeps the barrier test on the closest-node
        /// search: the nearest node lies behind a wall, so the route starts at the farther node the
        /// mover can see and walks the table round the wall's end to the target.
        /// </summary>
        [Fact]
        public void PathWithRadiusStartsAtTheNearestNodeNotBehindAWall()
        {
            Microbes.BarrierManager = new BarrierManager(400, 400, 4);
            Microbes.BarrierManager.AddBarrier(new LineBarrier(new Vector2(100, 0), new Vector2(0, 200), Color.White, 1, 3));
            PathManager.SearchGraph = new[]
            {
                new SearchNode(new Vector2(120, 100), new short[] { 0, 2, 2 }),
                new SearchNode(new Vector2(50, 260), new short[] { 2, 1, 2 }),
                new SearchNode(new Vector2(150, 260), new short[] { 0, 1, 2 }),
            };

            var path = PathManager.Path(new Vector2(50, 100), new Vector2(150, 100), 5f);

            Assert.Equal(new[] { new Vector2(50, 260), new Vector2(150, 260), new Vector2(120, 100), new Vector2(150, 100) }, path.ToArray());
        }
    }
}

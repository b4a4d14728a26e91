/*
 * Keeps the level's barriers in one flat list plus a square grid of bins, so collision checks only
 * look at barriers whose bounding rectangle touches the bin holding the object. BuildBins sets the
 * bin size and an empty grid. AddBarrier files a barrier into every bin its rectangle meets and
 * into Barriers. Collide works from the bins, while Intersects and Intersection scan the whole
 * Barriers list. Purge empties both, and Rebuild replaces only the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes
{
    public class BarrierManager
    {
        /// <summary>
        /// Indexed [column][row]. A barrier is stored in every bin its bounding rectangle meets, so
        /// one barrier can sit in many bins.
        /// </summary>
        private List<IBarrier>[][] _bins;
        /// <summary>
        /// Width and height of one bin in world units.
        /// </summary>
        private Vector2 _size;


        public BarrierManager(int maximumX, int maximumY, int numberOfBins)
        {
            BuildBins(maximumX, maximumY, numberOfBins);
            Barriers = new List<IBarrier>();
        }


        /// <summary>
        /// Gives fresh empty bins without touching Barriers, so barriers added before this call sit
        /// in no bin and Collide ignores them until they are added again.
        /// </summary>
        public void Rebuild(int maximumX, int maximumY, int numberOfBins)
        {
            BuildBins(maximumX, maximumY, numberOfBins);
        }


        public void AddBarrier(IBarrier barrier)
        {
            Rectangle r = barrier.BoundingRectangle;

            for (var i = 0; i < _bins.Length; i++)
            {
                for (var j = 0; j < _bins[i].Length; j++)
                {
                    // Bin (i, j) starts at (i*size.X, j*size.Y); with 100 by 80 bins, bin (2, 3)
                    // covers 200 to 300 across and 240 to 320 down.
                    var location = _size * new Vector2(i, j);
                    var rect = new Rectangle((int)location.X, (int)location.Y, (int)_size.X, (int)_size.Y);

                    if (rect.Intersects(r))
                    {
                        _bins[i][j].Add(barrier);
                    }
                }
            }

            Barriers.Add(barrier);
        }


        public void Purge()
        {
            foreach (var row in _bins)
            {
                foreach (var bin in row)
                {
                    bin.Clear();
                }
            }

            Barriers.Clear();
        }


        public IBarrier GetBarrier(string name)
        {
            // Returns the earliest added barrier with that name, or null when none matches.
            return Barriers.FirstOrDefault(barrier => (barrier.Name == name));
        }


        private void BuildBins(int maximumX, int maximumY, int numberOfBins)
        {
            // Example: 1000 by 800 with 10 bins gives bins 100 by 80 in a 10 by 10 grid.
            _size = new Vector2(maximumX, maximumY) / numberOfBins;
            _bins = new List<IBarrier>[numberOfBins][];

            for (var i = 0; i < numberOfBins; ++i)
            {
                _bins[i] = new List<IBarrier>[numberOfBins];

                for (var j = 0; j < numberOfBins; ++j)
                {
                    _bins[i][j] = new List<IBarrier>();
                }
            }
        }


        public bool Collide(IHaveCollisionCircle collisionObject, List<string> excludeList)
        {
            bool retVal = false;

            // Only the bin holding the object's position is checked: position (250, 170) with 100
            // by 80 bins lands in bin (2, 2). Indexes past the grid make the method return false.
            var binX = (int)(collisionObject.Position.X / _size.X);
            var binY = (int)(collisionObject.Position.Y / _size.Y);

            if (binX < _bins.Length && binX >= 0 && binY < _bins[binX].Length && binY >= 0)
            {
                foreach (var barrier in _bins[binX][binY])
                {
                    if ((excludeList == null || !excludeList.Contains(barrier.Name)) && (!barrier.Disabled 
                        && barrier.OverLaps(collisionObject.CollisionCircle)))
                    {
                        var collisionInfo = barrier.GetCollisionInfo(collisionObject.CollisionCircle);

                        // Each hit writes its NewPosition1 into Position in turn, and the result
                        // is true if any barrier in the bin was hit.
                        collisionObject.Position = collisionInfo.NewPosition1;
                        retVal = true;
                    }
                }
            }

            return retVal;
        }


        public bool Collide(IHaveCollisionCircle collisionObject)
        {
            return Collide(collisionObject, null);
        }


        public bool Intersects(Vector2 start, Vector2 end)
        {
            // The line is built from the start point and the offset to the end point.
            var line = new Line(start, end-start);

            return Barriers.Any(barrier => barrier.Intersects(line));
        }


        public bool Intersection(Vector2 start, Vector2 end, out Vector2 closestIntersectionPoint)
        {
            var line = new Line(start, end - start);
            bool retVal = false;
            closestIntersectionPoint = Vector2.Zero;
            var minDistance = float.MaxValue;

            foreach ( var barrier in Barriers )
            {
                Vector2 intersectionPoint;
                if ( barrier.Intersection(line, out intersectionPoint ) )
                {
                    // Squared distances keep the same order without a square root. The hit nearest
                    // to start wins; with no hit the out value stays Vector2.Zero and false is
                    // returned.
                    if ( Vector2.DistanceSquared(intersectionPoint, line.Start) < minDistance )
                    {
                        retVal = true;
                        minDistance = Vector2.DistanceSquared(intersectionPoint, line.Start);
                        closestIntersectionPoint = intersectionPoint;
                    }
                }
            }

            return retVal;
        }
        

        #region Properties

        public List<IBarrier> Barriers { get; set; }

        #endregion
    }
}

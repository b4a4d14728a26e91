using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
	public sealed class PathManager
	{
        /// <summary>
        /// The static constructor makes Routes usable before any Purge, while SearchGraph stays
        /// null until it is set.
        /// </summary>
        static PathManager()
        {
            Routes = new Dictionary<string, List<Vector2>>();
        }

        public static Dictionary<string, List<Vector2>> Routes { get; set; }

        public static SearchNode[] SearchGraph { get; set; }

        /// <summary>
        /// clears out all current paths
        /// </summary>
        public static void Purge()
        {
            // Once this is null, every search in this class throws until a new graph is set.
            SearchGraph = null;
            // A new dictionary replaces the old one rather than clearing it, so a reference held
            // elsewhere keeps the old routes.
            Routes = new Dictionary<string, List<Vector2>>();
        }

        /// <summary>
        /// Simple function returning a random positon from a search graph node.
        /// </summary>
        /// <returns>A walkable/random position in the graph.</returns>
        public static Vector2 GetRandomNode()
        {
            // An empty graph makes the index out of range and throws.
            return SearchGraph[Microbes.Random.Next(SearchGraph.Length)].Position;
        }

        /// <summary>
        /// Given a position, get the closest search graph node.
        /// </summary>
        /// <param name="position">position from which to finding the closest node</param>
        /// <param name="radius">the propose radius for any route found to the node.</param>
        /// <param name="closestNodeIndex">the index of the closest search graph node</param>
        /// <param name="closestNodePosition">the position of the closest node.</param>
        /// <param name="ignoreBarrierCollisions">flag to allow barrier collisions on the search</param>
        public static bool GetClosestNode(Vector2 position, float radius, out int closestNodeIndex, out Vector2 closestNodePosition, bool ignoreBarrierCollisions)
        {
            closestNodeIndex = -1;
            closestNodePosition = position;

            float closestDistanceSquared = float.MaxValue;
            // An empty graph skips the loop, so the method returns false with index -1 and the
            // input position. A null graph throws.
            for (int i = 0; i < SearchGraph.Length; i++)
            {
                Vector2 currentPosition = SearchGraph[i].Position;
                float distanceBetweenSquared = (currentPosition - position).LengthSquared();

                if (distanceBetweenSquared < closestDistanceSquared)
                {
                    // The cheap squared-distance test runs first, so the barrier test only runs
                    // for nodes that would improve on the best so far. Because the test is strict,
                    // the earlier index wins on equal distances.
                    if (ignoreBarrierCollisions == true || !IsBlocked(position, currentPosition, radius))
                    {
                        closestNodePosition = SearchGraph[i].Position;
                        closestNodeIndex = i;
                        closestDistanceSquared = distanceBetweenSquared;
                    }
                }
            }

            // if the closest node is still -1 (i.e. nothing was found),
            // then return false;
            return closestNodeIndex != -1;
        }


        /// <summary>
        /// Given a position, get the closest search graph node.
        /// </summary>
        /// <param name="position">position from which to finding the closest node</param>
        /// <param name="closestNodeIndex">the index of the closest search graph node</param>
        /// <param name="closestNodePosition">the position of the closest node.</param>
        /// <param name="ignoreBarrierCollisions">flag to allow barrier collisions on the search</param>
        public static bool GetClosestNode(Vector2 position, out int closestNodeIndex, out Vector2 closestNodePosition, bool ignoreBarrierCollisions)
        {
            closestNodeIndex = -1;
            closestNodePosition = position;

            float closestDistanceSquared = float.MaxValue;
            for (int i = 0; i < SearchGraph.Length; i++)
            {
                Vector2 currentPosition = SearchGraph[i].Position;
                float distanceBetweenSquared = (currentPosition - position).LengthSquared();

                if (distanceBetweenSquared < closestDistanceSquared)
                {
                    if (ignoreBarrierCollisions == true || !IsBlocked(position, currentPosition))
                    {
                        closestNodePosition = SearchGraph[i].Position;
                        closestNodeIndex = i;
                        closestDistanceSquared = distanceBetweenSquared;
                    }
                }
            }

            // if the closest node is still -1 (i.e. nothing was found),
            // then return false;
            return closestNodeIndex != -1;
        }

        /// <summary>
        /// Wrapper function for Graph::GetClosestNode(Vector2 position) for when software just needs the 
        /// index of the closest node.
        /// </summary>
        /// <param name="position">position from which to finding the closest node</param>
        /// <param name="radius">the propose radius for any route found to the node.</param>
        /// <param name="ignoreBarrierCollisions">flag to allow barrier collisions on the search</param>
        /// <returns>The index of the closest node</returns>
        public static int GetClosestNodeAsIndex(Vector2 position, float radius, bool ignoreBarrierCollisions)
        {
            int closestNodeIndex;
            Vector2 closestNodePosition;

            // The found flag is dropped here, so -1 means nothing was reachable.
            GetClosestNode(position, radius, out closestNodeIndex, out closestNodePosition, ignoreBarrierCollisions);
            return closestNodeIndex;
        }


        /// <summary>
        /// Wrapper function for Graph::GetClosestNode(Vector2 position) for when software just needs the 
        /// index of the closest node.
        /// </summary>
        /// <param name="position">position from which to finding the closest node</param>
        /// <param name="ignoreBarrierCollisions">flag to allow barrier collisions on the search</param>
        /// <returns>The index of the closest node</returns>
        public static int GetClosestNodeAsIndex(Vector2 position, bool ignoreBarrierCollisions)
        {
            int closestNodeIndex;
            Vector2 closestNodePosition;

            GetClosestNode(position, out closestNodeIndex, out closestNodePosition, ignoreBarrierCollisions);
            return closestNodeIndex;
        }


        /// <summary>
        /// Wrapper function for Graph::GetClosestNode(Vector2 position) for when software just needs the 
        /// position of the closest node.
        /// </summary>
        /// <param name="position">position from which to finding the closest node</param>
        /// <param name="radius">the propose radius for any route found to the node.</param>
        /// <param name="ignoreBarrierCollisions">flag to allow barrier collisions on the search</param>
        /// <returns>The position of the closest node</returns>
        public static Vector2 GetClosestNodeAsPosition(Vector2 position, float radius, bool ignoreBarrierCollisions)
        {
            int closestNodeIndex;
            Vector2 closestNodePosition;
                                                    
            // When nothing is found, the input position comes back unchanged, which can't be told
            // apart from a found node at that same spot.
            GetClosestNode(position, radius, out closestNodeIndex, out closestNodePosition, ignoreBarrierCollisions);
            return closestNodePosition;
        }

        /// <summary>
        /// Wrapper function for Graph::GetClosestNode(Vector2 position) for when software just needs the 
        /// position of the closest node.
        /// </summary>
        /// <param name="position">position from which to finding the closest node</param>
        /// <param name="ignoreBarrierCollisions">flag to allow barrier collisions on the search</param>
        /// <returns>The position of the closest node</returns>
        public static Vector2 GetClosestNodeAsPosition(Vector2 position, bool ignoreBarrierCollisions)
        {
            int closestNodeIndex;
            Vector2 closestNodePosition;
                                                    
            // As with the radius overload, a failed search returns the input position.
            GetClosestNode(position, out closestNodeIndex, out closestNodePosition, ignoreBarrierCollisions);
            return closestNodePosition;
        }

        /// <summary>
        /// Logic for figuring out if a test line/raycast blocked from a source and target position.
        /// </summary>
        /// <param name="sourcePosition">the "from" position</param>
        /// <param name="targetPosition">the "to" position</param>
        /// <returns>true/false regarding whether the two eyes can see each other without collinsion from a barrier or not</returns>
        public static bool IsBlocked(Vector2 sourcePosition, Vector2 targetPosition)
        {
            return Microbes.BarrierManager.Intersects(sourcePosition, targetPosition);
        }


        /// <summary>
        /// Logic for figuring out if a test line/raycast blocked from a source and target position.
        /// </summary>
        /// <param name="sourcePosition">the "from" position</param>
        /// <param name="targetPosition">the "to" position</param>
        /// <param name="radius">the radius of the mover</param>
        /// <returns>true/false regarding whether the two eyes can see each other without collinsion from a barrier or not</returns>
        public static bool IsBlocked(Vector2 sourcePosition, Vector2 targetPosition, float radius)
        {
            // The offset runs across the line of travel, scaled to radius. For source (0,0), target
            // (10,0) and radius 2 the offset is (0,2), so the segments checked are (0,0)-(10,0),
            // (0,2)-(10,2) and (0,-2)-(10,-2). The check counts as blocked if any of the three hits
            // a barrier.
            Vector2 unitVector = targetPosition - sourcePosition;
            unitVector.Normalize();
            Vector2 offset = new Vector2(-unitVector.Y, unitVector.X) * radius;

            return Microbes.BarrierManager.Intersects(sourcePosition, targetPosition)
                || Microbes.BarrierManager.Intersects(sourcePosition + offset, targetPosition + offset)
                || Microbes.BarrierManager.Intersects(sourcePosition - offset, targetPosition - offset);
        }


        /// <summary>
        /// Workhorse method for getting a path given a source and target position.
        /// </summary>
        /// <param name="sourcePosition">the "from" position</param>
        /// <param name="targetPosition">the "to" position</param>
        /// <param name="radius">the radius of the mover</param>
        /// <param name="ignoreBarrierCollisionsForClosestNodeChecks">flag to ignore barrier collisions when working out the closest nodes to the source and target position</param>
        public static Queue<Vector2> Path(Vector2 sourcePosition, Vector2 targetPosition, float radius, bool ignoreBarrierCollisionsForClosestNodeChecks = false)
		{
            Queue<Vector2> pathQueue = new Queue<Vector2>();
            // If the sourcePosition can just see the targetPosition, by definition,
            // there is no need to even search.
			if (!IsBlocked(sourcePosition, targetPosition, radius))
            {
                // With clear sight the queue holds only the target, with no graph nodes in it.
                pathQueue.Enqueue(targetPosition);
                return pathQueue;
            }

            // Identify the closest search-graph node fro both the source and target position.
            int sourceClosestNodeIndex;
            Vector2 sourceClosestNodePosition;

            // The radius is used both for sight to the closest node and for the direct check
            // above, unless the flag skips barrier tests for the closest-node search.
            bool foundSourceClosestNode = GetClosestNode(sourcePosition, radius, out sourceClosestNodeIndex, out sourceClosestNodePosition, ignoreBarrierCollisionsForClosestNodeChecks);
            if (!foundSourceClosestNode)
            {
                // Pity, seems the source doesn't have a close node.
                return pathQueue;
            }

            
            int targetClosestNodeIndex;
            Vector2 targetClosestNodePosition;
            bool foundTargetClosestNode = GetClosestNode(targetPosition, radius, out targetClosestNodeIndex, out targetClosestNodePosition, ignoreBarrierCollisionsForClosestNodeChecks);
            if (!foundTargetClosestNode)
            {
                // Pah! and curses. The target can't be reached!
                return pathQueue;
            }
            

            //
            // Now that we have the source and target node, trace through all the
            // parents to rebuild the path.
            //
            int currentSearchNodeIndex = sourceClosestNodeIndex;
            // The route starts at the source's closest node, not at sourcePosition itself, so a
            // caller that walks the queue moves to that node first.
            pathQueue.Enqueue(SearchGraph[currentSearchNodeIndex].Position);
			while (currentSearchNodeIndex != targetClosestNodeIndex)
			{
                // List holds, for each target index, the next node index to step to from this
                // node. The walk ends only when that chain reaches targetClosestNodeIndex, and
                // every node on the way is enqueued.
                short nextNode = SearchGraph[currentSearchNodeIndex].List[targetClosestNodeIndex];
                pathQueue.Enqueue(SearchGraph[nextNode].Position);
                currentSearchNodeIndex = nextNode;
			}
            // Add the target position on, no point in using a node if
            // we don't have to.
            pathQueue.Enqueue(targetPosition);

            return pathQueue;
		}


        /// <summary>
        /// Workhorse method for getting a path given a source and target position.
        /// </summary>
        /// <param name="sourcePosition">the "from" position</param>
        /// <param name="targetPosition">the "to" position</param>
        /// <param name="ignoreBarrierCollisionsForClosestNodeChecks">flag to ignore barrier collisions when working out the closest nodes to the source and target position</param>
		public static Queue<Vector2> Path(Vector2 sourcePosition, Vector2 targetPosition, bool ignoreBarrierCollisionsForClosestNodeChecks)
		{
            Queue<Vector2> pathQueue = new Queue<Vector2>();
            // If the sourcePosition can just see the targetPosition, by definition,
            // there is no need to even search.
			if (!IsBlocked(sourcePosition, targetPosition))
            {
                pathQueue.Enqueue(targetPosition);
                return pathQueue;
            }


            // Identify the closest search-graph node fro both the source and target position.
            int sourceClosestNodeIndex;
            Vector2 sourceClosestNodePosition;
            // With the flag set, the closest node may lie behind a barrier, so the first leg of
            // the route can cross one.
            bool foundSourceClosestNode = GetClosestNode(sourcePosition, out sourceClosestNodeIndex, out sourceClosestNodePosition, ignoreBarrierCollisionsForClosestNodeChecks);
            if (!foundSourceClosestNode)
            {
                // Pity, seems the source doesn't have a close node.
                return pathQueue;
            }

            
            int targetClosestNodeIndex;
            Vector2 targetClosestNodePosition;
            bool foundTargetClosestNode = GetClosestNode(targetPosition, out targetClosestNodeIndex, out targetClosestNodePosition, ignoreBarrierCollisionsForClosestNodeChecks);
            if (!foundTargetClosestNode)
            {
                // Pah! and curses. The target can't be reached!
                return pathQueue;
            }
            

            //
            // Now that we have the source and target node, trace through all the
            // parents to rebuild the path.
            //
            int currentSearchNodeIndex = sourceClosestNodeIndex;
            pathQueue.Enqueue(SearchGraph[currentSearchNodeIndex].Position);
			while (currentSearchNodeIndex != targetClosestNodeIndex)
			{
                short nextNode = SearchGraph[currentSearchNodeIndex].List[targetClosestNodeIndex];
                pathQueue.Enqueue(SearchGraph[nextNode].Position);
                currentSearchNodeIndex = nextNode;
			}
            // Add the target position on, no point in using a node if
            // we don't have to.
            pathQueue.Enqueue(targetPosition);

            return pathQueue;
		}

        
        /// <summary>
        /// Finds a path and then smooths it.
        /// </summary>
        public static Queue<Vector2> SmoothPath(Vector2 sourcePosition, Vector2 targetPosition, float radius, bool ignoreBarrierCollisionsForClosestNodeChecks)
        {
            Queue<Vector2> pathQueue = Path(sourcePosition, targetPosition, radius, ignoreBarrierCollisionsForClosestNodeChecks);
            // The route from Path is consumed here and comes back empty, so only the returned
            // smoothed queue holds the route. An empty route gives an empty result.
            return SmoothPath(sourcePosition, pathQueue, radius);
        }


        /// <summary>
        /// Workhorse method for getting a smooth path given a source and target position.
        /// </summary>
        /// <param name="sourcePosition">the "from" position</param>
        /// <param name="path">path to smooth.</param>
        /// <param name="radius">the radius of the mover</param>
        /// <returns>A smoothed queue of points.</returns>
		public static Queue<Vector2> SmoothPath(Vector2 sourcePosition, Queue<Vector2> path, float radius)
		{
            // sourcePosition itself is never added, so the result starts at the first point to
            // move to.
            Queue<Vector2> smoothedPathQueue = new Queue<Vector2>();
            Vector2 currentLaserStartPoint = sourcePosition;
            Vector2 nextLaserStartPoint;

            // Each pass jumps to the farthest point in clear sight of the current one. A next point
            // that can't be seen is still the route's next step, so it is taken as it is.
            while (path.Count > 0)
            {
                if (!GetLastUnblockedPosition(currentLaserStartPoint, path, radius, out nextLaserStartPoint))
                {
                    nextLaserStartPoint = path.Dequeue();
                }
                // Store the point and step foward.
                smoothedPathQueue.Enqueue(nextLaserStartPoint);
                currentLaserStartPoint = nextLaserStartPoint;
            }

            return smoothedPathQueue;
		}

        /// <summary>
        /// The method returns false when the path is empty or its next point is blocked from
        /// sourcePosition. In that case lastUnblockedPosition is left as Vector2.Zero and must not
        /// be used.
        /// </summary>
        public static bool GetLastUnblockedPosition(Vector2 sourcePosition, Queue<Vector2> path, float radius, out Vector2 lastUnblockedPosition)
        {
            bool didFindAnUnblockedSector = false;
            lastUnblockedPosition = Vector2.Zero;

            Vector2 currentSource = sourcePosition;
            // Every test starts from sourcePosition, because currentSource is never moved. Points
            // are dequeued while still in clear sight, so the caller's queue is consumed, and the
            // last visible point is the one kept.
            while (path.Count > 0 && !IsBlocked(currentSource, path.Peek(), radius))
            {
                didFindAnUnblockedSector = true;
                lastUnblockedPosition = path.Dequeue();
            }

            return didFindAnUnblockedSector;
        }
    }
}

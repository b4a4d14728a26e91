using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Math
{
    /// <summary>
    /// A Catmull-Rom spline as a chain of lines. It runs from the second control point to the
    /// last but one; the first and last only shape its ends, so at least 4 are needed.
    /// </summary>
    public class Spline
    {
        /// <param name="controlPoints">The control points, at least 4.</param>
        /// <param name="interpolationPoints">How many lines each span between two control points is cut into.</param>
        public Spline(List<Vector2> controlPoints, int interpolationPoints)
        {
            int steps = System.Math.Max(1, interpolationPoints);
            Lines = new List<Line>();
            for (int i = 1; i + 2 < controlPoints.Count; i++)
            {
                Vector2 previous = controlPoints[i];
                for (int step = 1; step <= steps; step++)
                {
                    Vector2 next = Vector2.CatmullRom(controlPoints[i - 1], controlPoints[i],
                        controlPoints[i + 1], controlPoints[i + 2], (float)step / steps);
                    Lines.Add(new Line(previous, next - previous));
                    previous = next;
                }
            }
        }

        /// <summary>
        /// The chain of lines in order; each starts where the one before ends.
        /// </summary>
        public List<Line> Lines { get; private set; }

        public bool Intersects(Line line)
        {
            Vector2 point;
            return Intersection(line, out point);
        }

        /// <summary>
        /// True when the line crosses the spline; point is the crossing nearest line.Start.
        /// </summary>
        public bool Intersection(Line line, out Vector2 point)
        {
            point = Vector2.Zero;
            bool found = false;
            float nearest = float.MaxValue;
            foreach (Line segment in Lines)
            {
                Vector2 crossing;
                if (segment.Intersects(line, out crossing) && Vector2.DistanceSquared(crossing, line.Start) < nearest)
                {
                    nearest = Vector2.DistanceSquared(crossing, line.Start);
                    point = crossing;
                    found = true;
                }
            }

            return found;
        }
    }
}

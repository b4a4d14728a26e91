/*
 * A barrier shaped as a spline of straight segments built from control points, tested against
 * circles and lines and drawn as tinted, stretched strips. The constructor builds the spline once
 * and caches a padded bounding rectangle around every segment end. Collision queries hand off to
 * the spline or its lines, and Draw places each segment relative to the first segment's start.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selvavan.Math;

namespace Selvavan.Microbes
{
    public class SplineBarrier : IBarrier
    {
        #region Fields

        private readonly Spline _spline;
        private static Texture2D _lineTexture;
        private Rectangle _rectangle;

        #endregion

        #region Properties

        /// <summary>
        /// The first segment's start, which Draw also uses as the origin for placing segments.
        /// </summary>
        public Vector2 Position { get { return _spline.Lines[0].Start; } }

        public string Name { get; set; }

        public bool Disabled { get; set; }

        /// <summary>
        /// Drawn as the line thickness in pixels and not multiplied by the draw scale.
        /// </summary>
        public int Weight { get; private set; }

        public int DrawOrder { get; set; }

        public Rectangle BoundingRectangle { get { return _rectangle; } }

        public Color Color { get; private set; }

        #endregion

        #region Constructor and Initialization

        public SplineBarrier(List<Vector2> controlPoints, int interpolationPoints, Color color, int weight, string name)
        {
            _spline = new Spline(controlPoints, interpolationPoints);
            Color = color;
            Weight = weight;
            DrawOrder = 3;
            Name = name;
            // Starts at the opposite extremes so the first segment always replaces them.
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;
            foreach (var line in _spline.Lines)
            {
                // Both ends of every line count, whichever way the spline runs.
                minX = System.Math.Min(System.Math.Min(line.Start.X, line.Start.X + line.Direction.X), minX);
                minY = System.Math.Min(System.Math.Min(line.Start.Y, line.Start.Y + line.Direction.Y), minY);
                maxX = System.Math.Max(System.Math.Max(line.Start.X, line.Start.X + line.Direction.X), maxX);
                maxY = System.Math.Max(System.Math.Max(line.Start.Y, line.Start.Y + line.Direction.Y), maxY);
            }
            // Pads 50 units on every side, so segments spanning x 100 to 300 give X 50 and width
            // 300; coordinates are truncated to int before the padding is added.
            _rectangle = new Rectangle((int)minX - 50,(int)minY - 50, (int)(maxX - minX) + 100, (int)(maxY - minY) + 100);
            
        }

        #endregion

        #region Methods

        /// <summary>
        /// returns true if the spline overlaps a circle.
        /// </summary>
        public bool OverLaps(Circle circle)
        {
            // Needed only as the ref argument; the contact point it receives is discarded.
            var intersectPoint = new Vector2();
            foreach (var line in _spline.Lines)
            {
                // Stops at the first segment that touches the circle.
                if (line.CollisionPoint(circle, ref intersectPoint))
                    return true;
            }
            return false;
        }

        public bool Intersects(Line line)
        {
            return _spline.Intersects(line);
        }

        public bool Intersection(Line line, out Vector2 intersectionPoint)
        {
            return _spline.Intersection(line, out intersectionPoint);
        }


        public CollisionInfo GetCollisionInfo(Circle circle)
        {
            // Unlike OverLaps, this returns details of the contact, computed against the whole
            // spline.
            return CircleSplineCollision.CalculateCollision(circle, _spline);
        }
        #endregion

        public void Draw(GameTime gameTime, float scale, Vector2 position)
        {
            if (_lineTexture == null)
            {
                // A 1x1 white texture stretched per segment draws the lines; it is static and
                // created only once, so each barrier tints it with its own colour.
                _lineTexture = new Texture2D(Microbes.ScreenManager.GraphicsDevice, 1, 1, false, SurfaceFormat.Color);
                var colors = new[] { Microsoft.Xna.Framework.Color.White };
                _lineTexture.SetData(colors);
            }
            var spriteBatch = Microbes.ScreenManager.SpriteBatch;
            // Each barrier opens and closes its own batch, so Draw must not be called inside
            // another Begin/End pair.
            spriteBatch.Begin();
            foreach (var line in _spline.Lines)
            {
                float length = line.Direction.Length();
                // Rotates the strip to the segment's direction, measured from the x axis.
                float rotation = (float)System.Math.Atan2(line.Direction.Y, line.Direction.X);
                // Origin (0, 0.5) on the 1x1 texture pins the strip's start and centers its
                // thickness on the line. Positions are offset from the first segment's start and
                // then scaled, so passing Position and scale 1 draws the spline at its own
                // coordinates.
                spriteBatch.Draw(_lineTexture, position + (line.Start - _spline.Lines[0].Start) * scale, null, Color, rotation, Vector2.UnitY * 0.5f,
                    new Vector2(length * scale, Weight), SpriteEffects.None, 0);
            }
            spriteBatch.End();
        }
    }
}

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selvavan.Math;

namespace Selvavan.Microbes
{
    /// <summary>
    /// A circular barrier
    /// </summary>
    public class CircleBarrier : IBarrier
    {
        /// <summary>
        /// Set once in the constructor from the starting position and radius; assigning a new
        /// Circle later does not move or resize it.
        /// </summary>
        private Rectangle _rectangle;
        private List<Vector2> _points;
        private static Texture2D _boundingCircleTexture;

        /// <summary>
        /// Gets or sets the name of this barrier.
        /// Allows a barrier to be "enabled" or "disabled" given this name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether this <see cref="IBarrier"/> 
        /// is disabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if disabled; otherwise, <c>false</c>.
        /// </value>
        public bool Disabled { get; set; }

        /// <summary>
        /// Returns true if any part of this barrier overlaps/intersects this <see cref="Circle"/>.
        /// </summary>
        /// <returns></returns>
        public bool OverLaps(Circle circle)
        {
            // Tests only the rim: true when the other circle straddles this circle's edge. With
            // this radius 10, a radius 2 circle 5 away gives 3 < 10 but 7 > 10 fails, so a circle
            // wholly inside returns false, as does one wholly outside.
            var distance = Vector2.Distance(circle.Position, Circle.Position);
            
            return (distance - circle.Radius) < Circle.Radius &&
                (distance + circle.Radius) > Circle.Radius;
        }

        public CollisionInfo GetCollisionInfo(Circle circle)
        {
            return CircleCircleCollision.CalculateCollision(circle, Circle);
        }

        /// <summary>
        /// Gets the bounding rectangle around this barrier.
        /// </summary>
        /// <value>
        /// The bounding rectangle.
        /// </value>
        public Rectangle BoundingRectangle { get { return _rectangle; } }

        /// <summary>
        /// Gets or sets the circle.
        /// </summary>
        /// <value>
        /// The circle.
        /// </value>
        public Circle Circle { get; set; }

        /// <summary>
        /// Gets the centre of the circle, around which its outline is drawn.
        /// </summary>
        public Vector2 Position { get { return Circle.Position; } }

        public CircleBarrier(Vector2 position, float radius, Color color, int weight, int drawOrder)
        {
            Circle = new Circle(position, radius);
            Color = color;
            Weight = weight;
            DrawOrder = drawOrder;

            // Padded 50 units beyond the circle on every side. Position (100,100) with radius 20
            // gives (30, 30, 140, 140).
            _rectangle = new Rectangle((int) (position.X - radius - 50),
            (int) (position.Y - radius - 50), (int) ((radius*2) + 100), (int) ((radius*2) + 100));
        }

        /// <summary>
        /// Returns true if any part of this barrier intersects the line.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <returns></returns>
        public bool Intersects(Line line)
        {
            return Circle.Intersects(line);
        }

        /// <summary>
        /// Returns true if any part of this barrier intersects the line.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="intersectionPoint">The intersection point.</param>
        /// <returns></returns>
        public bool Intersection(Line line, out Vector2 intersectionPoint)
        {
            return line.CollisionPoint(Circle, out intersectionPoint);
        }

        public Color Color { get; private set; }

        /// <summary>
        /// Used some times by consumers of varying IBarrier objects. 
        /// Determines what barriers consumers should consume in relation
        /// to other IBarriers. Destructable barriers might have this greater
        /// than 0. I.e they are heavier.
        /// </summary>
        /// <value>
        /// The weight.
        /// </value>
        public int Weight { get; private set; }

        /// <summary>
        /// Gets the draw order for this barrier.
        /// </summary>
        /// <value>
        /// The draw order.
        /// </value>
        public int DrawOrder { get; private set; }

        /// <summary>
        /// Draws the outline of this barrier.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public void Draw(GameTime gameTime, float scale, Vector2 position)
        {
            // One 1x1 white texture shared by every barrier, created on first draw because it
            // needs the graphics device.
            if (_boundingCircleTexture == null)
            {
                _boundingCircleTexture = new Texture2D(Microbes.ScreenManager.GraphicsDevice, 1, 1, false,
                    SurfaceFormat.Color);
                _boundingCircleTexture.SetData(new[] {Color.White});
            }

            // Outline points are built once, relative to the centre, from the radius at the first
            // draw.
            if (_points == null)
            {
                _points = new List<Vector2>();

                var max = 2f*Convert.ToSingle(System.Math.PI);
                var step = max/50;

                // Fifty steps round the circle. Float accumulation can leave one point more or
                // fewer before 2π, so the angle-0 point is appended afterwards to close the loop.
                for (var theta = 0f; theta < max; theta += step)
                {
                    _points.Add(new Vector2(Circle.Radius * (float)System.Math.Cos(theta), Circle.Radius * (float)System.Math.Sin(theta)));
                }

                _points.Add(new Vector2(Circle.Radius*(float) System.Math.Cos(0), Circle.Radius*(float) System.Math.Sin(0)));
            }

            SpriteBatch spriteBatch = Microbes.ScreenManager.SpriteBatch;
            // Begins and ends its own batch, so this must not be called while the shared
            // SpriteBatch is already begun.
            spriteBatch.Begin();

            for (var i = 0; i < _points.Count - 1; i++)
            {
                var v1 = _points[i];
                var v2 = _points[i + 1];

                var distance = Vector2.Distance(v1, v2);

                var angle = (float) System.Math.Atan2(v2.Y - v1.Y, v2.X - v1.X);
                
                // The 1x1 texture is stretched to 2 wide and segment-length tall. The quarter turn
                // added to the angle lays its stretched Y axis along the segment. Line width stays
                // 2 whatever the scale.
                spriteBatch.Draw(_boundingCircleTexture, position + (_points[i]*scale), null, Color.White, angle + MathHelper.PiOver2,
                    Vector2.Zero, new Vector2(2, distance*scale), SpriteEffects.None, 0);
            }

            spriteBatch.End();
        }
    }
}

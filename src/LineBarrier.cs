/*
 * Straight wall segment from Start to Start+Direction that can be drawn, tested against circles
 * and lines, and queried for collision response. The collision and intersection queries delegate
 * to the Line and CircleLineCollision helpers. A padded bounding rectangle, computed once in the
 * constructor, gives a cheap broad-phase box. A single 1x1 white texture, created on first draw
 * and shared by every LineBarrier, is stretched and rotated to render the segment.
 */
using System;
using System.Linq;
using Selvavan.Math;
using Selvavan.Microbes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Selvavan.Microbes
{
    public class LineBarrier : IBarrier
    {
        public string Name { get; set; }
        private Rectangle _rectangle;
        private Line _line;
        public Color Color { get; private set; }
        public bool Disabled { get; set; }
        public int Weight { get; private set; }
        public int DrawOrder { get; set; }


        private static Texture2D _lineTexture;
        public Vector2 Position { get { return _line.Start; } }

        /// <summary>
        /// Named barriers always get draw order 3.
        /// </summary>
        public LineBarrier(Vector2 start, Vector2 direction, Color color, int weight, string name) : this(start, direction, color, weight, 3)
        {
            Name = name;
        }

        public LineBarrier(Vector2 start, Vector2 direction, Color color, int weight, int drawOrder)
        {
            _line = new Line(start, direction);
            Color = color;
            Weight = weight;
            DrawOrder = drawOrder;

            // The box is built from the two endpoints in either order, then padded by 50 on every
            // side and truncated to int. For example, start (100,200) with direction (-40,0) spans
            // x 60 to 100, giving the rectangle (10,150,140,100).
            float x = System.Math.Min(_line.Start.X, (_line.Start+_line.Direction).X);
            float y = System.Math.Min(_line.Start.Y, (_line.Start + _line.Direction).Y);
            float width = System.Math.Max(_line.Start.X, (_line.Start + _line.Direction).X) - x;
            float height = System.Math.Max(_line.Start.Y, (_line.Start + _line.Direction).Y) - y;
            _rectangle = new Rectangle((int)x - 50, (int)y - 50, (int)width + 100, (int)height + 100);
        }

        public void Draw(GameTime gameTime, float scale, Vector2 position)
        {
            // The texture is created lazily because it needs the GraphicsDevice. Because the field
            // is static, the first barrier to draw creates it for all of them.
            if (_lineTexture == null)
            {
                _lineTexture = new Texture2D(Microbes.ScreenManager.GraphicsDevice, 1, 1);
                _lineTexture.SetData(new Color[] { Color.White });
            }

            SpriteBatch spriteBatch = Microbes.ScreenManager.SpriteBatch;

            // Each call opens and closes its own pass on the shared SpriteBatch, so it must not be
            // called while another Begin on that batch is still open.
            spriteBatch.Begin();
            float width = _line.Direction.Length();
            float rotation = (float)System.Math.Atan2(_line.Direction.Y, _line.Direction.X);
            // The 1x1 texture is stretched to the segment length times scale along X and to Weight
            // along Y. Weight is not multiplied by scale. The half-height origin centres the
            // thickness on the line, and Atan2 turns it to the segment's direction. The segment is
            // drawn at the given position rather than at Start.
            spriteBatch.Draw(_lineTexture, position, null, Color, rotation, Vector2.UnitY * .5f, new Vector2(width * scale, Weight), SpriteEffects.None, 0);
            spriteBatch.End();   
        }

        /// <summary>
        /// Only the hit or no-hit result is returned; the collision point is discarded.
        /// </summary>
        public bool OverLaps(Circle circle)
        {
            Vector2 temp;
            return _line.CollisionPoint(circle, out temp);
        }

        public bool Intersects(Line line)
        {
            Vector2 temp;
            return _line.Intersects(line, out temp);
        }

        public bool Intersection(Line line, out Vector2 intersectionPoint)
        {
            return _line.Intersects(line, out intersectionPoint);
        }

        public CollisionInfo GetCollisionInfo(Circle circle)
        {
            return CircleLineCollision.CalculateCollision(circle, _line);
        }


        public Rectangle BoundingRectangle { get { return _rectangle; } }
    }
}

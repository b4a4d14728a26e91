#region Using Statements
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Selvavan.Microbes
{
    /// <summary>
    /// A batch used for rendering vector graphics primitives.
    /// </summary>
    public class PrimitiveBatch : IDisposable
    {
        #region Public Fields
        /// <summary>
        /// Holds the number of sides on a circle.
        /// </summary>
        public const int CIRCLE_SIDES = 20;
        #endregion

        #region Private Fields
        /// <summary>
        /// Holds a default buffer size.
        /// </summary>
        private const int DEFAULT_BUFFER_SIZE = 500;

        /// <summary>
        /// Holds the vertex buffer array.
        /// </summary>
        private readonly VertexPositionColor[] _vertices =
            new VertexPositionColor[PrimitiveBatch.DEFAULT_BUFFER_SIZE];

        /// <summary>
        /// Holds the basic effetc.
        /// </summary>
        private readonly BasicEffect _basicEffect;

        /// <summary>
        /// Holds the graphics device.
        /// </summary>
        private readonly GraphicsDevice _device;

        /// <summary>
        /// Holds the current position in the vertex buffer.
        /// </summary>
        private int _positionInBuffer;
        #endregion

        #region Properties
        /// <summary>
        /// Holds the primitive type being drawn.
        /// </summary>
        private PrimitiveType _primitiveType;

        /// <summary>
        /// Holds the vertices per primitive.
        /// </summary>
        private int _verticesPerPrimitive;
            
        /// <summary>
        /// Holds a value indicating whether Begin has been called.
        /// </summary>
        bool _hasBegun = false;

        /// <summary>
        /// Holds a value indicating whether this instance has been disposed.
        /// </summary>
        bool _isDisposed = false;
        #endregion
        
        #region Constructors
        /// <summary>
        /// Creates a new batch for the specified graphics device.
        /// </summary>
        public PrimitiveBatch(GraphicsDevice graphicsDevice)
        {
            if (graphicsDevice == null)
            {
                throw new ArgumentNullException("graphicsDevice");
            }

            // The viewport size is read once here, so the projection keeps the size the device had
            // at construction.
            this._device = graphicsDevice;

            // The orthographic projection maps (0,0) to the top-left of the viewport with y
            // growing downward, so vertices are given in pixels.
            this._basicEffect = new BasicEffect(graphicsDevice)
                               {
                                   VertexColorEnabled = true,
                                   Projection = Matrix.CreateOrthographicOffCenter(0f,
                                                                                   graphicsDevice.Viewport.Width,
                                                                                   graphicsDevice.Viewport.Height,
                                                                                   0f, 0f, 1f)
                               };
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="Selvavan.Microbes.PrimitiveBatch"/>
        /// class.
        /// </summary>
        /// <remarks>
        /// Use <see cref="Dispose(bool)"/> to dispose of your <see cref="Selvavan.Microbes.PrimitiveBatch"/> object.
        /// </remarks>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Begins a new batch with the specified primitive type.
        /// </summary>
        /// <param name="primitiveType">The type of primitive to draw.</param>
        /// <exception cref="InvalidOperationException">
        /// This method has been called again before calling <see cref="Microbes.PrimitiveBatch.End"/>.
        /// </exception>
        /// <exception cref="NotSupportedException">
        /// The specified primitive type is either <see cref="Microsoft.Xna.Framework.Graphics.PrimitiveType.TriangleStrip"/> or
        /// <see cref="Microsoft.Xna.Framework.Graphics.PrimitiveType.LineStrip"/>, neither of which are currently supported by
        /// <see cref="Microbes.PrimitiveBatch"/>.
        /// </exception>
        public void Begin(PrimitiveType primitiveType)
        {
            // Begin and End must be paired. Every Draw* helper calls Begin itself, so calling one
            // between a manual Begin and End throws here.
            if (this._hasBegun)
            {
                throw new InvalidOperationException(
                    "End must be called before Begin can be called again.");
            }

            // Strips are rejected because Flush cuts the buffer at primitive boundaries. That only
            // works for lists, where each primitive owns its own vertices.
            if (primitiveType == PrimitiveType.TriangleStrip ||
                primitiveType == PrimitiveType.LineStrip)
            {
                throw new NotSupportedException(
                    "The specified primitiveType is not supported by PrimitiveBatch.");
            }

            this._primitiveType = primitiveType;
            this._verticesPerPrimitive = NumVertsPerPrimitive(primitiveType);
            // The effect pass is applied before any vertices go out, so the draw calls made in
            // Flush use this shader state.
            this._basicEffect.CurrentTechnique.Passes[0].Apply();
            this._hasBegun = true;
        }

        /// <summary>
        /// Adds a vertex to the batch with the specified parameters.
        /// </summary>
        /// <param name="vertex">The position of the vertex.</param>
        /// <param name="color">The color of the vertex.</param>
        public void AddVertex(Vector2 vertex, Color color)
        {
            if (!this._hasBegun)
            {
                throw new InvalidOperationException(
                    "Begin must be called before AddVertex can be called.");
            }

            // A flush may only happen at a primitive boundary, so one triangle's vertices never
            // span two draw calls. With the 500-slot buffer and triangles, position 498 (166
            // triangles) plus 3 is at least 500, so it flushes there. Lines flush at 498 as well
            // (249 lines).
            bool isNewPrimitive = ((this._positionInBuffer % this._verticesPerPrimitive) == 0);

            if (isNewPrimitive &&
                ((this._positionInBuffer + this._verticesPerPrimitive) >= this._vertices.Length))
            {
                this.Flush();
            }

            this._vertices[this._positionInBuffer].Position = new Vector3(vertex, 0f);
            this._vertices[this._positionInBuffer].Color = color;
            this._positionInBuffer++;
        }

        /// <summary>
        /// Let's PrimitiveBatch know that items are done being added to the batch.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// This method has been called before <see cref="Microbes.PrimitiveBatch.Begin"/>.
        /// </exception>
        public void End()
        {
            // End before Begin throws rather than flushing a stale buffer.
            if (!this._hasBegun)
            {
                throw new InvalidOperationException(
                    "Begin must be called before End can be called.");
            }

            // draw whatever the user wanted us to draw
            this.Flush();
            this._hasBegun = false;
        }

        #region DrawLine Overloads
        /// <summary>
        /// Draws a line using the specified start and end points.
        /// </summary>
        /// <param name="startPoint">The start point of the line.</param>
        /// <param name="endPoint">The end point of the line.</param>
        /// <param name="color">The color of the line.</param>
        public void DrawLine(Vector2 startPoint,
                             Vector2 endPoint, Color color)
        {
            this.Begin(PrimitiveType.LineList);
            this.AddVertex(startPoint, color);
            this.AddVertex(endPoint, color);
            this.End();
        }

        /// <summary>
        /// Draws a line using the specified start and end points.
        /// </summary>
        /// <param name="startPoint">The start point of the line.</param>
        /// <param name="endPoint">The end point of the line.</param>
        /// <param name="color">The color of the line.</param>
        /// <param name="thickness">The thickness of the line.</param>
        public void DrawLine(Vector2 startPoint,
                             Vector2 endPoint, Color color, float thickness)
        {
            Vector2 direction = endPoint - startPoint;

            // A zero-length segment has no direction, and normalizing a zero vector would give NaN
            // positions, so nothing is drawn.
            if (direction.Length() == 0f)
            {
                return;
            }

            direction.Normalize();

            // The normal is the direction turned 90 degrees. Offsetting by half the thickness on
            // each side gives the full width: thickness 4 puts each edge 2 units from the centre
            // line.
            Vector2 normal = Vector2.Normalize(new Vector2(-direction.Y, direction.X));
            Vector2 offset = 0.5f * thickness * normal;

            // These are two triangles sharing the diagonal from start+offset to end-offset, and
            // together they cover the quad.
            this.Begin(PrimitiveType.TriangleList);
            this.AddVertex(startPoint + offset, color);
            this.AddVertex(endPoint - offset, color);
            this.AddVertex(endPoint + offset, color);

            this.AddVertex(startPoint - offset, color);
            this.AddVertex(endPoint - offset, color);
            this.AddVertex(startPoint + offset, color);

            this.End();
        }

        /// <summary>
        /// Draws an line with an arrow at the end point.
        /// </summary>
        /// <param name="startPoint">The start point of the line.</param>
        /// <param name="endPoint">The end point of the line.</param>
        /// <param name="color">The color of the line.</param>
        public void DrawLineWithArrow(Vector2 startPoint,
                                      Vector2 endPoint, Color color)
        {
            Vector2 direction = endPoint - startPoint;

            if (direction.Length() == 0f)
            {
                return;
            }

            direction.Normalize();

            Vector2 normal = Vector2.Normalize(new Vector2(-direction.Y, direction.X));
            // The arrowhead size is fixed. The shaft stops 8 units short of the end, and the head
            // runs from the tip back 8 units with a base 8 units wide (4 on each side).
            this.DrawLine(startPoint, endPoint - (2 * direction * 4), color);
            this.DrawFilledTriangle(endPoint, endPoint - ((2 * direction - normal) * 4),
                endPoint - ((2 * direction + normal) * 4), color);
        }

        /// <summary>
        /// Draws an line with an arrow at the end point.
        /// </summary>
        /// <param name="startPoint">The start point of the line.</param>
        /// <param name="endPoint">The end point of the line.</param>
        /// <param name="color">The color of the line.</param>
        /// <param name="thickness">The thickness of the line.</param>
        public void DrawLineWithArrow(Vector2 startPoint, Vector2 endPoint, Color color,
                                      float thickness)
        {
            Vector2 direction = endPoint - startPoint;

            if (direction.Length() == 0f)
            {
                return;
            }

            direction.Normalize();

            Vector2 normal = Vector2.Normalize(new Vector2(-direction.Y, direction.X));
            // Here the head scales with thickness: thickness 3 gives a head 6 long and 6 wide, and
            // the thick shaft ends where the head's base begins.
            this.DrawLine(startPoint, endPoint - (2 * direction * thickness), color, thickness);
            this.DrawFilledTriangle(endPoint, endPoint - ((2 * direction - normal) * thickness),
                                    endPoint - ((2 * direction + normal) * thickness), color);
        }
        #endregion

        #region DrawTriangle Methods
        /// <summary>
        /// Draws a filled traingle with the specified points and color.
        /// </summary>
        /// <param name="v0">The first point.</param>
        /// <param name="v1">The second point.</param>
        /// <param name="v2">The third point.</param>
        /// <param name="color">The color.</param>
        public void DrawFilledTriangle(Vector2 v0, Vector2 v1, Vector2 v2, Color color)
        {
            this.Begin(PrimitiveType.TriangleList);
            this.AddVertex(v0, color);
            this.AddVertex(v1, color);
            this.AddVertex(v2, color);
            this.End();
        }
        #endregion

        #region DrawRectangle Method
        /// <summary>
        /// Draws a rectangle with the given parameters.
        /// </summary>
        /// <param name="topLeft">The top left.</param>
        /// <param name="bottomRight">The bottom right.</param>
        /// <param name="color">The color.</param>
        /// <param name="thickness">The thickness.</param>
        public void DrawRectangle(Vector2 topLeft, Vector2 bottomRight, Color color,
                                  float thickness)
        {
            // The other two corners are built from the two given ones, so the rectangle is always
            // axis-aligned.
            Vector2
                topRight = new Vector2(bottomRight.X, topLeft.Y),
                bottomLeft = new Vector2(topLeft.X, bottomRight.Y);

            this.DrawLine(topLeft, topRight, color, thickness);
            this.DrawLine(topRight, bottomRight, color, thickness);
            this.DrawLine(bottomRight, bottomLeft, color, thickness);
            this.DrawLine(bottomLeft, topLeft, color, thickness);
        }

        /// <summary>
        /// Draws a rectangle with the given parameters.
        /// </summary>
        /// <param name="topLeft">The top left.</param>
        /// <param name="bottomRight">The bottom right.</param>
        /// <param name="color">The color.</param>
        public void DrawRectangle(Vector2 topLeft, Vector2 bottomRight, Color color)
        {
            Vector2
                topRight = new Vector2(bottomRight.X, topLeft.Y),
                bottomLeft = new Vector2(topLeft.X, bottomRight.Y);

            // In a LineList each edge needs both of its endpoints, so each corner is added twice:
            // 8 vertices make 4 lines.
            this.Begin(PrimitiveType.LineList);
            this.AddVertex(topLeft, color);
            this.AddVertex(topRight, color);

            this.AddVertex(topRight, color);
            this.AddVertex(bottomRight, color);

            this.AddVertex(bottomRight, color);
            this.AddVertex(bottomLeft, color);

            this.AddVertex(bottomLeft, color);
            this.AddVertex(topLeft, color);
            this.End();
        }

        /// <summary>
        /// Draws a filled rectnagle with the specified properties.
        /// </summary>
        /// <param name="topLeft">The top left.</param>
        /// <param name="bottomRight">The bottom right.</param>
        /// <param name="color">The color.</param>
        public void DrawFilledRectangle(Vector2 topLeft, Vector2 bottomRight, Color color)
        {
            Vector2
                topRight = new Vector2(bottomRight.X, topLeft.Y),
                bottomLeft = new Vector2(topLeft.X, bottomRight.Y);

            // The rectangle is split along the topRight to bottomLeft diagonal into two triangles.
            this.Begin(PrimitiveType.TriangleList);
            this.AddVertex(topLeft, color);
            this.AddVertex(topRight, color);
            this.AddVertex(bottomLeft, color);

            this.AddVertex(topRight, color);
            this.AddVertex(bottomRight, color);
            this.AddVertex(bottomLeft, color);
            this.End();
        }
        #endregion

        #region DrawCircle Methods
        /// <summary>
        /// Draws a circle at the center with the specified radius.
        /// </summary>
        /// <param name="center">The center.</param>
        /// <param name="radius">The radius.</param>
        /// <param name="color">The color.</param>
        /// <param name="thickness">The outline thickness.</param>
        public void DrawCircle(Vector2 center, float radius, Color color,
                               float thickness)
        {
            this.DrawCircle(center, radius, color, thickness, PrimitiveBatch.CIRCLE_SIDES);
        }

        /// <summary>
        /// Draws a circle at the center with the specified radius.
        /// </summary>
        /// <param name="center">The center.</param>
        /// <param name="radius">The radius.</param>
        /// <param name="color">The color.</param>
        /// <param name="thickness">The outline thickness.</param>
        /// <param name="sides">Then number of sides to render.</param>
        public void DrawCircle(Vector2 center, float radius, Color color,
                               float thickness, int sides)
        {
            // Sides must be positive. The list holds one point per step plus a closing point equal
            // to the first, so the last segment closes the ring.
            List<Vector2> vertices = new List<Vector2>(sides + 1);
            vertices.Clear();
            // With 20 sides the step is about 0.314 radians (18 degrees).
            float stepSize = MathHelper.TwoPi / sides;

            for (float angle = 0f; angle < MathHelper.TwoPi; angle += stepSize)
            {
                vertices.Add(new Vector2(
                    (float)(radius * System.Math.Cos(angle)),
                    (float)(radius * System.Math.Sin(angle))) + center);
            }

            vertices.Add(new Vector2(
                    (float)(radius * System.Math.Cos(0.0)),
                    (float)(radius * System.Math.Sin(0.0))) + center);

            // Each segment is drawn as its own thick quad with its own Begin/End pair.
            for (int i = 1; i < vertices.Count; i++)
            {
                DrawLine(vertices[i - 1], vertices[i], color, thickness);
            }
        }

        /// <summary>
        /// Draws a circle at the center with the specified radius.
        /// </summary>
        /// <param name="center">The center.</param>
        /// <param name="radius">The radius.</param>
        /// <param name="color">The color.</param>
        public void DrawCircle(Vector2 center, float radius, Color color)
        {
            this.DrawCircle(center, radius, color, PrimitiveBatch.CIRCLE_SIDES);
        }

        /// <summary>
        /// Draws a circle at the center with the specified radius.
        /// </summary>
        /// <param name="center">The center.</param>
        /// <param name="radius">The radius.</param>
        /// <param name="color">The color.</param>
        /// <param name="sides">Then number of sides to render.</param>
        public void DrawCircle(Vector2 center, float radius, Color color, int sides)
        {
            // Sides must be positive, and the point generation matches the thick outline overload.
            List<Vector2> vertices = new List<Vector2>(sides + 1);
            vertices.Clear();

            float stepSize = MathHelper.TwoPi / sides;

            for (float angle = 0f; angle < MathHelper.TwoPi; angle += stepSize)
            {
                vertices.Add(new Vector2(
                    (float)(radius * System.Math.Cos(angle)),
                    (float)(radius * System.Math.Sin(angle))) + center);
            }

            vertices.Add(new Vector2(
                    (float)(radius * System.Math.Cos(0.0)),
                    (float)(radius * System.Math.Sin(0.0))) + center);

            // All segments go into one Begin/End as a LineList: 20 sides give 40 vertices.
            this.Begin(PrimitiveType.LineList);

            for (int i = 1; i < vertices.Count; i++)
            {
                this.AddVertex(vertices[i - 1], color);
                this.AddVertex(vertices[i], color);
            }

            this.End();
        }

        /// <summary>
        /// Draws a filled circle at the center with the specified radius.
        /// </summary>
        /// <param name="center">The center.</param>
        /// <param name="radius">The radius.</param>
        /// <param name="color">The color.</param>
        public void DrawFilledCircle(Vector2 center, float radius, Color color)
        {
            this.DrawFilledCircle(center, radius, color, PrimitiveBatch.CIRCLE_SIDES);
        }

        /// <summary>
        /// Draws a filled circle at the center with the specified radius.
        /// </summary>
        /// <param name="center">The center.</param>
        /// <param name="radius">The radius.</param>
        /// <param name="color">The color.</param>
        /// <param name="sides">Then number of sides to render.</param>
        public void DrawFilledCircle(Vector2 center, float radius, Color color,
                                     int sides)
        {
            // The points form a triangle fan stored as a list. Index 0 is the centre, then the
            // ring, then the closing point. With 20 sides that is 22 points, 20 triangles and 60
            // vertices.
            List<Vector2> vertices = new List<Vector2>(sides + 1);
            float stepSize = MathHelper.TwoPi / sides;
            vertices.Add(center);

            for (float angle = 0f; angle < MathHelper.TwoPi; angle += stepSize)
            {
                vertices.Add(new Vector2(
                    (float)(radius * System.Math.Cos(angle)),
                    (float)(radius * System.Math.Sin(angle))) + center);
            }

            vertices.Add(new Vector2(
                    (float)(radius * System.Math.Cos(0.0)),
                    (float)(radius * System.Math.Sin(0.0))) + center);

            this.Begin(PrimitiveType.TriangleList);

            for (int i = 0; i < vertices.Count - 2; i++)
            {
                this.AddVertex(vertices[0], color);
                this.AddVertex(vertices[i + 1], color);
                this.AddVertex(vertices[i + 2], color);
            }

            this.End();
        }
        #endregion

        #region DrawPolygon Methods
        /// <summary>
        /// Draws a polygon using the given list of points.
        /// </summary>
        /// <param name="polygon">The list of points describeing the polygon.</param>
        /// <param name="color">The color.</param>
        /// <param name="thickness">The line thickness.</param>
        public void DrawPolygon(List<Vector2> polygon, Color color, float thickness)
        {
            // Fewer than two points give no edge. With exactly two, the closing edge retraces the
            // first one.
            if (polygon.Count < 2)
            {
                return;
            }

            for (int i = 1; i < polygon.Count; i++)
            {
                DrawLine(polygon[i - 1], polygon[i], color, thickness);
            }

            // This closing edge joins the last point back to the first, so the polygon needs no
            // repeated end point.
            DrawLine(polygon[polygon.Count - 1], polygon[0], color, thickness);
        }

        /// <summary>
        /// Draws a polygon using the given list of points.
        /// </summary>
        /// <param name="polygon">The list of points describeing the polygon.</param>
        /// <param name="color">The color.</param>
        public void DrawPolygon(List<Vector2> polygon, Color color)
        {
            // The same rule as the thick overload applies: fewer than two points draw nothing.
            if (polygon.Count < 2)
            {
                return;
            }

            this.Begin(PrimitiveType.LineList);

            for (int i = 1; i < polygon.Count; i++)
            {
                this.AddVertex(polygon[i - 1], color);
                this.AddVertex(polygon[i], color);
            }

            // This closing edge joins the last point back to the first.
            this.AddVertex(polygon[polygon.Count - 1], color);
            this.AddVertex(polygon[0], color);

            this.End();
        }
        #endregion

        /// <summary>
        /// Disposes of this instance.
        /// </summary>
        /// <remarks>
        /// This method is virtual, so you can override it to implement whatever
        /// dispose behavior you need, while still maintaining base behavior.
        /// ex: call it in your derived class, and handle your own disposing,
        /// and you'll still have base disposing behavior
        /// </remarks>
        /// <param name="disposing">A value indicating whether or not the object is disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            // don't dispose of it twice
            if (disposing && !this._isDisposed)
            {
                // get rid of our BasicEffect
                if (this._basicEffect != null)
                {
                    // The BasicEffect is the only disposable resource this class creates. The
                    // GraphicsDevice was passed in and is not disposed here.
                    this._basicEffect.Dispose();
                }

                // The flag is set only on the disposing path, so a second Dispose call does
                // nothing.
                this._isDisposed = true;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns how many vertices are used to draw any given primitive.
        /// </summary>
        /// <param name="primitive">
        /// The primitive to consider in the calculation.
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// Triangle strips and line strips are at this point not implemented.
        /// </exception>
        /// <returns>
        /// The number of vertices needed for the specified primitive.
        /// </returns>
        private static int NumVertsPerPrimitive(PrimitiveType primitive)
        {
            // Strips are already rejected in Begin, so only values outside these two cases reach
            // the default.
            switch (primitive)
            {
                case PrimitiveType.LineList:
                    return 2;

                case PrimitiveType.TriangleList:
                    return 3;

                default:
                    throw new InvalidOperationException(
                        "Primitive is not valid.");
            }
        }

        /// <summary>
        /// Flushes the vertices in the buffer to the graphics device.
        /// </summary>
        private void Flush()
        {
            // Flush needs the primitive type and vertex count that Begin set.
            if (!this._hasBegun)
            {
                throw new InvalidOperationException(
                    "Begin must be called before Flush can be called.");
            }

            // An empty batch, such as End with no vertices, makes no draw call.
            if (this._positionInBuffer == 0)
            {
                return;
            }

            // figure out how many primitives to draw
            int primitiveCount = this._positionInBuffer / this._verticesPerPrimitive;

            // submit the draw call to the graphics card
            this._device.DrawUserPrimitives(this._primitiveType, this._vertices, 0, 
                primitiveCount);

            // now that we've drawn, it's ok to reset positionInBuffer back to zero,
            // and write over any vertices that may have been set previously
            this._positionInBuffer = 0;
        }
        #endregion
    }
}

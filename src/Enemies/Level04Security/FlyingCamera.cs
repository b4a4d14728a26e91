/*
 * Flying security camera enemy that draws its field of view as two pink lines before its sprite.
 * Each line runs from the camera along its facing, turned by plus or minus pi/16 (11.25 degrees).
 * A line is cut short where it first meets a barrier, then converted from world to screen
 * coordinates for drawing. Weapons and update logic come from EnemyShooter.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies.Level04Security
{
	public class FlyingCamera : EnemyShooter
	{
		/// <summary>
		/// A single 1x1 pixel texture is shared by every camera, created on first draw and
		/// stretched into each line.
		/// </summary>
		static Texture2D _lineTexture;

		public FlyingCamera(string textureFilename, Vector2 position, int animationRows, int animationColumns, float rotation, float scale, int framesPerSecond,
			State<Enemy> startState, float visionRadius, float speed, List<Vector2> route, Dictionary<string, WeaponStatus> weapons,
			string following, EnemyType enemyType)
			: base(textureFilename, position, animationRows, animationColumns, rotation, scale, framesPerSecond, startState,
			visionRadius, speed, route, weapons, following, enemyType)
		{
			Flies = true;
		}

		public override void Draw(GameTime gameTime, float scale, Vector2 position)
		{
			Vector2 intersection;
			SpriteBatch spriteBatch = Microbes.ScreenManager.SpriteBatch;

			// Load the vision line here since the FlyingCamera is the only object to use it.
			if (_lineTexture == null)
			{
				_lineTexture = new Texture2D(spriteBatch.GraphicsDevice, 1, 1);
				_lineTexture.SetData(new[] { Color.Pink });
			}
			var endPoint1 = Position + VisionRadius * (Math.Math.VectorFromAngle(Rotation + (float)System.Math.PI / 16.0f));

			// On a hit, the end point is replaced by the intersection, so the line stops at walls
			// instead of passing through them.
			if (Microbes.BarrierManager.Intersection(Position, endPoint1, out intersection))
			{
				endPoint1 = intersection;
			}

			var endPoint2 = Position + VisionRadius * (Math.Math.VectorFromAngle(Rotation - (float)System.Math.PI / 16.0f));
			if (Microbes.BarrierManager.Intersection(Position, endPoint2, out intersection))
			{
				endPoint2 = intersection;
			}

			// World to screen: take the offset from the camera position, scale it, then shift it
			// to the screen centre.
			var screenEndPoint1 = (endPoint1 - GameplayScreen.CameraPosition) * scale + GameplayScreen.HalfScreenSize;
			var screenEndPoint2 = (endPoint2 - GameplayScreen.CameraPosition) * scale + GameplayScreen.HalfScreenSize;
			spriteBatch.Begin();
			// The pixel is rotated toward the end point and pivots on its left-middle edge through
			// origin (0, 0.5). It is scaled to the line's length and 2 pixels thick, with position
			// being the camera's screen position passed in.
			spriteBatch.Draw(_lineTexture, position, null, Color.White, Math.Math.AngleFromVector(screenEndPoint2 - position), new Vector2(0, 0.5f), new Vector2(Vector2.Distance(screenEndPoint2, position), 2), SpriteEffects.None, 0);
			spriteBatch.Draw(_lineTexture, position, null, Color.White, Math.Math.AngleFromVector(screenEndPoint1 - position), new Vector2(0, 0.5f), new Vector2(Vector2.Distance(screenEndPoint1, position), 2), SpriteEffects.None, 0);
			spriteBatch.End();

			// The sprite is drawn after the lines, in a later batch, so it sits over their start.
			base.Draw(gameTime, scale, position);
		}
	}
}

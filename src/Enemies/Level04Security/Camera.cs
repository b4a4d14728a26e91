/*
 * Represents a fixed camera enemy that turns toward a pan target, runs a state machine that starts
 * in CameraScanState, and reports whether the player's Gork is inside a vision cone of width
 * CameraAngle and length VisionRadius. Update runs the state machine only on frames when the
 * Regulator is ready, and it turns the camera on every frame unless the camera is alerted. Draw
 * renders the two edges of the cone, each cut short at the first barrier it meets, and then draws
 * the sprite itself.
 */
namespace Selvavan.Microbes.Enemies.Level04Security
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Selvavan.Math;
    using Point = Microsoft.Xna.Framework.Point;

    public class Camera : StaticSprite
    {
        /// <summary>
        /// The same constant serves two purposes: the constructor adds it to the start rotation to
        /// get the pan target, and it is the full width of the vision cone, which Draw splits in
        /// half on either side of Rotation.
        /// </summary>
        private const float CameraAngle = 0.3926991f;

        /// <summary>
        /// A single 1x1 texture shared by every camera; it is created on the first Draw because
        /// creating it needs a graphics device.
        /// </summary>
        private static Texture2D lineTexture;

        public Camera(
            string textureFilename, 
            Vector2 position, 
            float rotation, 
            float scale, 
            float visionRadius, 
            EnemyType enemyType)
            : base(textureFilename, position, rotation, scale, true)
        {
            this.StateMachine = new StateMachine<Camera>(this);
            // The state machine enters its scanning state during construction, so the camera
            // already has a current state before its first Update.
            this.StateMachine.ChangeState(CameraScanState.Instance);

            this.InitialRotation = rotation;
            // The pan target is wrapped so it stays a normalized angle; for example, a starting
            // rotation of 0 gives a target of 0.3926991.
            this.EndOfCameraPan = MathHelper.WrapAngle(rotation + CameraAngle);
            this.VisionRadius = visionRadius;
            this.Regulator = new Regulator(10);
            this.DrawOrder = 3;
            this.EnemyType = enemyType;
        }

        public Regulator Regulator
        {
            get;
            protected set;
        }

        public StateMachine<Camera> StateMachine
        {
            get;
            set;
        }

        public EnemyType EnemyType
        {
            get;
            set;
        }

        public float InitialRotation { get; private set; }

        public float VisionRadius
        {
            get;
            set;
        }

        public float EndOfCameraPan
        {
            get;
            set;
        }

        public bool IsAlerted
        {
            get;
            set;
        }

        public bool GorkIsInView
        {
            get
            {
                return
                    Selvavan.Math.Math.InView(
                        this.Position,
                        this.Rotation,
                        CameraAngle,
                        this.VisionRadius,
                        GameplayScreen.PlayerGork.Position,
                        GameplayScreen.PlayerGork.Radius);
            }
        }
        public override void Update(System.TimeSpan updateTime, float gameTimeScale)
        {
            if (this.Regulator.IsReady)
            {
                // State logic runs only on frames when the regulator reports ready, while the
                // rotation step below runs on every Update.
                this.StateMachine.Update();
            }

            if (!IsAlerted)
            {
                // Each frame the camera turns by one hundredth of the angle AngleBetweenAngles
                // reports; if that angle is 0.4, the step is 0.004, so the steps get smaller as
                // that angle shrinks.
                this.Rotation += Selvavan.Math.Math.AngleBetweenAngles(this.Rotation, this.EndOfCameraPan) * .01f; 
            }

            base.Update(updateTime, gameTimeScale);
        }

        public override void Draw(GameTime gameTime, float scale, Vector2 position)
        {
            var spriteBatch = Microbes.ScreenManager.SpriteBatch;
            if (lineTexture == null)
            {
                lineTexture = new Texture2D(spriteBatch.GraphicsDevice, 1, 1);
                lineTexture.SetData(new[] { Color.Pink });
            }

            // One edge of the cone lies at Rotation minus half the cone width and runs
            // VisionRadius long; it is shortened to the first barrier crossing so the drawn line
            // stops at walls.
            Vector2 lineEnd = this.Position + (this.VisionRadius * Selvavan.Math.Math.VectorFromAngle(this.Rotation - CameraAngle / 2));
            Vector2 intersection;

            if (Microbes.BarrierManager.Intersection(this.Position, lineEnd, out intersection))
            {
                lineEnd = intersection;
            }

            Vector2 otherLineEnd = this.Position
                                   + (this.VisionRadius * Selvavan.Math.Math.VectorFromAngle(this.Rotation + CameraAngle / 2));

            if (Microbes.BarrierManager.Intersection(this.Position, otherLineEnd, out intersection))
            {
                otherLineEnd = intersection;
            }

            // Converts world space to screen space by offsetting from the gameplay camera
            // position, multiplying by scale, and then moving the result to the centre of the
            // screen.
            Vector2 lineEndScreen = (lineEnd - GameplayScreen.CameraPosition) * scale + GameplayScreen.HalfScreenSize;
            Vector2 otherlineEndScreen = (otherLineEnd - GameplayScreen.CameraPosition) * scale + GameplayScreen.HalfScreenSize;
            spriteBatch.Begin();
            // The 1x1 texture is stretched along x to the edge's screen length and along y to 2
            // pixels; the (0, 0.5) origin centres that thickness on the line, which starts at the
            // position argument rather than at this.Position.
            spriteBatch.Draw(
                lineTexture,
                position,
                null,
                Color.White,
                Selvavan.Math.Math.AngleFromVector(otherlineEndScreen - position),
                new Vector2(0, .5f),
                new Vector2(Vector2.Distance(otherlineEndScreen, position), 2),
                SpriteEffects.None,
                0);
            spriteBatch.Draw(
                lineTexture,
                position,
                null,
                Color.White,
                Selvavan.Math.Math.AngleFromVector(lineEndScreen - position),
                new Vector2(0, .5f),
                new Vector2(Vector2.Distance(lineEndScreen, position), 2),
                SpriteEffects.None,
                0);
            spriteBatch.End();

            base.Draw(gameTime, scale, position);
        }
    }
}

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Base class for animated sprites.  AnimatedSprite objects are game objects that are
    /// drawn.  Currently instatiated with constructors to accommodate other objects.
    /// </summary>
    public class AnimatedSprite : GameObject, IDrawableObject
    {
        /// <summary>
        /// Game texture to be draw on screen.
        /// </summary>
        protected Texture2D _texture;

        /// <summary>
        /// Texture used to indicate an object's direction.
        /// </summary>
        private readonly Texture2D _directionIndicator;

        /// <summary>
        /// Texture used when an object cannot be eaten by Gork.
        /// </summary>
        private readonly Texture2D _dangerIndicator;

        /// <summary>
        /// Texture from the last time this object switched animations.
        /// </summary>
        protected string _currentTextureFilename = string.Empty;

        /// <summary>
        /// Number of updates to be drawn per second of real time.
        /// </summary>
        private int _framesPerSecond;

        /// <summary>
        /// Time each update should be drawn per second.
        /// </summary>
        private float _frameDuration;


        /// <summary>
        /// Number of animation rows in the texture to draw.
        /// </summary>
        private int _animationRows;

        /// <summary>
        /// Number of animation columns in the texture to draw.
        /// </summary>
        private int _animationColumns;

        /// <summary>
        /// Total number of frames in the animation.
        /// </summary>
        private int _animationFrameCount;

        /// <summary>
        /// The current index in the texture being drawn.
        /// </summary>
        private int _currentIndex;

        /// <summary>
        /// The amount of time that has elapsed since the last frame of animation.
        /// </summary>
        private float _elapsedTime;

        /// <summary>
        /// Should the texture animation loop from start to finish?
        /// </summary>
        private bool _looping;

        // Transition to the next texture at the end of the current animation.
        /// <summary>
        /// The name of the texture to transition to.
        /// </summary>
        private string _transitionTextureFilename;

        /// <summary>
        /// Number of animation rows in the transition texture.
        /// </summary>
        private int _transitionAnimationRows;

        /// <summary>
        /// Number of animation columns in the transition texture.
        /// </summary>
        private int _transitionAnimationColumns;

        /// <summary>
        /// The speed at which the transition texture should animate.
        /// </summary>
        private int _transitionFramesPerSecond;

        /// <summary>
        /// Should the transition animate from start to finish?
        /// </summary>
        private bool _transitionLooping;

        /// <summary>
        /// True if a transition should take place.
        /// </summary>
        private bool _transitioning;

        /// <summary>
        /// Initializes a new instance of the AnimatedSprite class.
        /// </summary>
        /// <param name="position">The object's position.</param>
        /// <param name="rotation">The object's rotation angle.</param>
        /// <param name="scale">The object's scale.</param>
        public AnimatedSprite(Microsoft.Xna.Framework.Vector2 position, float rotation, float scale)
            : base(position, rotation, scale)
        {
            // This constructor sets no texture; Draw returns early until one is set or a pending
            // transition is applied.
            this.Visible = true;
            this._directionIndicator = Microbes.Instance.Content.Load<Texture2D>("Textures/arrow");
            this._dangerIndicator = Microbes.Instance.Content.Load<Texture2D>("Textures/danger");
        }

        /// <summary>
        /// Initializes a new instance of the AnimatedSprite class.
        /// </summary>
        /// <param name="textureFilename">The filename of the animation texture.</param>
        /// <param name="position">The object's position.</param>
        /// <param name="animationRows">The number of animation rows in the texture.</param>
        /// <param name="animationColumns">The number of animation columns in the texture.</param>
        /// <param name="rotation">The object's rotation angle.</param>
        /// <param name="scale">The object's scale.</param>
        /// <param name="framesPerSecond">The frame rate that the animation should run at.</param>
        public AnimatedSprite(string textureFilename, Microsoft.Xna.Framework.Vector2 position, int animationRows, int animationColumns,
            float rotation, float scale, int framesPerSecond)
            : this(textureFilename, position, animationRows, animationColumns, rotation, scale, framesPerSecond, true, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the AnimatedSprite class.
        /// </summary>
        /// <param name="textureFilename">The filename of the animation texture.</param>
        /// <param name="position">The object's position.</param>
        /// <param name="animationRows">The number of animation rows in the texture.</param>
        /// <param name="animationColumns">The number of animation columns in the texture.</param>
        /// <param name="rotation">The object's rotation angle.</param>
        /// <param name="scale">The object's scale.</param>
        /// <param name="framesPerSecond">The frame rate that the animation should run at.</param>
        /// <param name="looping">True to have the animation loop from start to finish.</param>
        public AnimatedSprite(string textureFilename, Microsoft.Xna.Framework.Vector2 position, int animationRows, int animationColumns,
            float rotation, float scale, int framesPerSecond, bool looping)
            : this(textureFilename, position, animationRows, animationColumns, rotation, scale, framesPerSecond, looping, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the AnimatedSprite class.
        /// </summary>
        /// <param name="textureFilename">The filename of the animation texture.</param>
        /// <param name="position">The object's position.</param>
        /// <param name="animationRows">The number of animation rows in the texture.</param>
        /// <param name="animationColumns">The number of animation columns in the texture.</param>
        /// <param name="rotation">The object's rotation angle.</param>
        /// <param name="scale">The object's scale.</param>
        /// <param name="framesPerSecond">The frame rate that the animation should run at.</param>
        /// <param name="looping">True to have the animation loop from start to finish.</param>
        /// <param name="dieOnAnimationEnd">True to have the object die once the animation has finished.</param>
        public AnimatedSprite(string textureFilename, Microsoft.Xna.Framework.Vector2 position, int animationRows,
            int animationColumns, float rotation, float scale, int framesPerSecond, bool looping, bool dieOnAnimationEnd)
            : base(position, rotation, scale)
        {
            this.Visible = true;
            this.SetAnimationTexture(textureFilename, animationRows, animationColumns, framesPerSecond, true, looping, dieOnAnimationEnd);
            this._directionIndicator = Microbes.Instance.Content.Load<Texture2D>("Textures/arrow");
            this._dangerIndicator = Microbes.Instance.Content.Load<Texture2D>("Textures/danger");
        }

        /// <summary>
        /// Fires when the animation has ended.
        /// </summary>
        public event EventHandler AnimationEndedEvent;

        #region IDrawableObject

        /// <summary>
        /// Gets or sets the speed of the animation.
        /// </summary>
        public int FramesPerSecond
        {
            get
            {
                return this._framesPerSecond;
            }

            set
            {
                this._framesPerSecond = value;
                // A rate of zero makes one frame last for float.MaxValue seconds, so the animation
                // stands still.
                this._frameDuration = this._framesPerSecond == 0 ? float.MaxValue : 1f / this._framesPerSecond;
            }
        }

        /// <summary>
        /// Gets or sets the order in which this object should be drawn.
        /// </summary>
        public int DrawOrder { get; set; }

        /// <summary>
        /// Gets a vector representing the object's bounding size.
        /// </summary>
        public Vector2 Size { get; protected set; }

        /// <summary>
        /// Gets or sets a value indicating whether this object should be drawn.
        /// </summary>
        public bool Visible { get; set; }

        #endregion

        /// <summary>
        /// Gets the area of the current texture.
        /// </summary>
        public virtual float EffectiveSize
        {
            get
            {
                // This is the area of a single cell, not of the full sheet; for example, a 28×30
                // cell gives 840.
                return this.CellHeight * this.CellWidth;
            }
        }

        /// <summary>
        /// Gets or sets the width of an individual animation cell.
        /// </summary>
        protected float CellWidth { get; set; }

        /// <summary>
        /// Gets or sets the height of an individual animation cell.
        /// </summary>
        protected float CellHeight { get; set; }

        /// <summary>
        /// Change the current animation texture right now.
        /// </summary>
        /// <param name="animationTextureFilename">The full path of the texture file to use.</param>
        /// <param name="animationRows">The number of animation rows in the texture.</param>
        /// <param name="animationColumns">The number of animation columns in the texture.</param>
        /// <param name="framesPerSecond">The speed that the animation will run in, in frames per second.</param>
        /// <param name="immediately">Change the texture right away.</param>
        public void SetAnimationTexture(string animationTextureFilename, int animationRows, int animationColumns, int framesPerSecond,
            bool immediately)
        {
            this.SetAnimationTexture(animationTextureFilename, animationRows, animationColumns, framesPerSecond, immediately, true, false);
        }

        /// <summary>
        /// Change the current animation texture right now.
        /// </summary>
        /// <param name="animationTextureFilename">The full path of the texture file to use.</param>
        /// <param name="animationRows">The number of animation rows in the texture.</param>
        /// <param name="animationColumns">The number of animation columns in the texture.</param>
        /// <param name="framesPerSecond">The speed that the animation will run in, in frames per second.</param>
        /// <param name="immediately">Change the texture right away.</param>
        /// <param name="looping">True to have the animation loop.</param>
        public void SetAnimationTexture(string animationTextureFilename, int animationRows, int animationColumns, int framesPerSecond,
            bool immediately, bool looping, bool dieOnAnimationEnd)
        {
            if (dieOnAnimationEnd)
            {
                // The Die handler is attached before the same-texture check and never removed, so
                // repeat calls can attach it more than once.
                this.AnimationEndedEvent += Die;
            }

            // If the current texture is the same as the one being set, bail.
            if (animationTextureFilename == this._currentTextureFilename)
            {
                // Setting the current texture again leaves the frame index and timer as they are,
                // so a running animation does not restart.
                return;
            }

            // A non-immediate change is stored and applied when the current animation reaches its
            // last frame.
            if (!immediately)
            {
                this._transitionTextureFilename = animationTextureFilename;
                this._transitionAnimationRows = animationRows;
                this._transitionAnimationColumns = animationColumns;
                this._transitionFramesPerSecond = framesPerSecond;
                this._transitionLooping = looping;
                this._transitioning = true;

                return;
            }

            this._currentTextureFilename = animationTextureFilename;
            this._texture = GameplayScreen.LevelContent.Load<Texture2D>(animationTextureFilename);

            this._animationColumns = animationColumns;
            this._animationRows = animationRows;
            this._animationFrameCount = animationColumns * animationRows;

            // The sheet is split evenly; for example, a 280×60 texture with 2 rows and 28 columns
            // gives 10×30 cells.
            this.CellWidth = (float)this._texture.Width / (float)this._animationColumns;
            this.CellHeight = (float)this._texture.Height / (float)this._animationRows;
            this.Size = new Vector2(this.CellWidth, this.CellHeight);
            this.FramesPerSecond = framesPerSecond;

            // This overwrites the value set by FramesPerSecond, so a rate of zero gives infinity
            // here instead of float.MaxValue.
            this._frameDuration = 1.0f / framesPerSecond;

            this._looping = looping;

            this._elapsedTime = 0;
            this._currentIndex = 0;
        }

        /// <summary>
        /// The object is being drawn, and we want to do this.
        /// </summary>
        /// <param name="gameTime">How long the last update took to calculate.</param>
        /// <param name="scale">The scale of the containing level allows for non-drawable objects.</param>
        /// <param name="position">The object's 2D position.</param>
        public virtual void Draw(GameTime gameTime, float scale, Vector2 position)
        {
            if (!this.Visible)
            {
                return;
            }

            // If there's no current animation texture, and we're not transitioning, we're done.
            if (string.IsNullOrEmpty(this._currentTextureFilename))
            {
                if (!this._transitioning)
                {
                    return;
                }

                this.SetAnimationTexture(this._transitionTextureFilename, this._transitionAnimationRows, this._transitionAnimationColumns,
                    this._transitionFramesPerSecond, true, this._transitionLooping, false);
                this._transitioning = false;
            }
            else
            {
                // Update the frame drawn.
                this._elapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // The loop lets one long frame advance several animation frames, and keeps the
                // leftover time.
                while (this._elapsedTime >= this._frameDuration)
                {
                    this._elapsedTime -= this._frameDuration;
                    this._currentIndex++;

                    // The end is seen only at exactly the frame count, so a pending transition or
                    // AnimationEndedEvent fires once per pass.
                    if (this._currentIndex == this._animationFrameCount)
                    {
                        // If we're transitioning, set the new animation texture.
                        if (this._transitioning)
                        {
                            this.SetAnimationTexture(this._transitionTextureFilename, this._transitionAnimationRows, this._transitionAnimationColumns,
                                this._transitionFramesPerSecond, true, this._transitionLooping, false);
                            this._transitioning = false;
                        }
                        else
                        {
                            // If the animation doesn't loop, raise the end of animation event.
                            if (!this._looping && this.AnimationEndedEvent != null)
                            {
                                // Handlers may call SetAnimationTexture, which resets
                                // _currentIndex and _frameDuration while this loop runs.
                                this.AnimationEndedEvent(this, EventArgs.Empty);
                            }
                        }
                    }
                }

                // Make sure the current index is within range. A non-looping animation is not
                // wrapped: its index runs on past the end, so it shows its last frame and its end
                // is seen only once.
                while (this._looping && this._currentIndex >= this._animationFrameCount)
                {
                    this._currentIndex -= this._animationFrameCount;
                }
            }

            // Draw the texture.
            int frame = System.Math.Min(this._currentIndex, this._animationFrameCount - 1);
            int row = frame / this._animationColumns;
            // Frames are read row by row; for example, index 7 with 4 columns is row 1, column 3.
            int column = frame % this._animationColumns;
            SpriteBatch spriteBatch = Microbes.ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            // Each sprite calls Begin and End itself, so each object is drawn in its own sprite
            // batch.
            Rectangle sourceRectangle = new Rectangle((int)(column * this.CellWidth), (int)(row * this.CellHeight),
                (int)this.CellWidth, (int)this.CellHeight);

            if (this.ObjectType == ObjectType.Enemy)
            {
                spriteBatch.Draw(this._texture, position, sourceRectangle, Color.White, this.Rotation, this.Size / 2f, this.Scale * scale, SpriteEffects.None, 0);

                // If the player cannot eat the object, draw the danger image.
                if (Microbes.Options.EnemySizeHint && this.EffectiveSize >= GameplayScreen.PlayerGork.EffectiveSize)
                {
                    // The danger icon is scaled by CellWidth/128, so it grows with the enemy's
                    // cell size.
                    spriteBatch.Draw(this._dangerIndicator, position, null, Color.White, 0,
                    new Vector2(this._dangerIndicator.Width, this._dangerIndicator.Height) / 2f, this.Scale * scale * (this.CellWidth / 128), SpriteEffects.None, 0);
                }
            }
            else
            {
                spriteBatch.Draw(this._texture, position, sourceRectangle, Color.White, this.Rotation, this.Size / 2f, this.Scale * scale, SpriteEffects.None, 0);
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Set the current index of the image.
        /// </summary>
        /// <param name="frameIndex">The new index.</param>
        public void SetFrame(int frameIndex)
        {
            this._currentIndex = frameIndex;
        }

        /// <summary>
        /// Set the current index of the image randomly.
        /// </summary>
        public void SetRandomFrame()
        {
            // Random.Next(n) gives 0 to n-1, so the frame index stays within range.
            this._currentIndex = Microbes.Random.Next(this._animationFrameCount);
        }

        /// <summary>
        /// Mark this object to be killed.
        /// </summary>
        /// <param name="sender">The sender of the death event.</param>
        /// <param name="args">The arguments of the death event.</param>
        private void Die(object sender, EventArgs args)
        {
            this.MarkedForDeath = true;
        }
    }
}

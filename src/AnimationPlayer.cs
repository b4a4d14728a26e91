/*
 * Plays a full-screen flipbook of JPEG images read directly from the title container. The
 * constructor loads every frame up front. Play, Pause and Resume only switch the state. Draw is
 * called once per frame: while playing it advances the frame index by elapsed game time, then
 * draws the current frame stretched over the viewport. A paused player keeps drawing its held
 * frame, while a stopped one, which is the starting state, draws nothing.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Selvavan.Microbes
{
	public sealed class AnimationPlayer
	{
		private readonly ContentManager _content;
		private readonly Texture2D[] _frames;
		private readonly float _framesPerSecond;
		private readonly bool _isLooped;

		private int _currentFrame;
		private int _frameCount;
		private float _frameDuration;
		private float _elapsedTime;
		private States _state = States.Stopped;

		public enum States
		{
			Playing,
			Paused,
			Stopped
		}

		public AnimationPlayer(string baseFramePath, int startFrameNumber, int endFrameNumber, float framesPerSecond, bool isLooped)
		{
			_framesPerSecond = framesPerSecond;
			// Seconds each frame stays on screen; 30 frames per second gives about 0.0333.
			_frameDuration = 1f / _framesPerSecond;
			// Both frame numbers are inclusive, so frames 1 to 10 give 10 textures.
			_frameCount = endFrameNumber - startFrameNumber + 1;
			_isLooped = isLooped;

			_content = new ContentManager(Microbes.Instance.Services, "Content");
			_frames = new Texture2D[_frameCount];

			for (int i = startFrameNumber; i <= endFrameNumber; ++i)
			{
				// Frame numbers are zero-padded to two digits, so a base path of Intro/f with
				// frame 3 opens Content/Intro/f03.jpg.
				using (Stream fs = TitleContainer.OpenStream("Content/" + baseFramePath + i.ToString("00") + ".jpg"))
				{
					_frames[i - startFrameNumber] = Texture2D.FromStream(Microbes.Instance.GraphicsDevice, fs);
				}
			}
		}

		public void Play()
		{
			_state = States.Playing;
		}

		public void Pause()
		{
			if (States.Playing == _state)
			{
				_state = States.Paused;
			}
		}

		public void Resume()
		{
			if (_state == States.Paused)
			{
				_state = States.Playing;
			}
		}

		public void Draw(GameTime gameTime)
		{
			if (_state == States.Stopped)
			{
				return;
			}

			// Let the animation time pass
			if (_state == States.Playing)
			{
				_elapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
				// The loop consumes whole frame durations, so one long update can skip several
				// frames: at 30 fps an elapsed 0.07 s advances two frames and carries about 0.0033
				// s into the next call.
				while (_elapsedTime > _frameDuration)
				{
					_elapsedTime -= _frameDuration;
					if (_isLooped)
					{
						_currentFrame = (_currentFrame + 1) % _frameCount;
					}
					else
					{
						// Without looping, the index stops on the last frame and stays there.
						_currentFrame = System.Math.Min(_currentFrame + 1, _frameCount - 1);
					}
				}
			}

			// Draw the current animation frame
			SpriteBatch spriteBatch = Microbes.ScreenManager.SpriteBatch;
			Viewport viewport = Microbes.ScreenManager.GraphicsDevice.Viewport;

			// The frame is stretched over the whole viewport whatever its own size.
			Rectangle destinationRectangle = new Rectangle(0, 0, viewport.Width, viewport.Height);

			spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
			if (_frames[_currentFrame] != null)
			{
				spriteBatch.Draw(_frames[_currentFrame], destinationRectangle, null,
					Color.White, 0, Vector2.Zero, SpriteEffects.None, 1);
			}
			spriteBatch.End();
		}
	}
}

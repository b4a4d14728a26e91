using System;
using Selvavan.Math;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Plays a video once through the video player while copying each frame to its own texture,
    /// then loops from those textures.
    /// </summary>
    class CachedVideo
    {
        public int NumberofFrames { get; private set; }
        private float FrameDuration { get; set; }
        public MediaState State { get; private set; }
        public Texture2D VideoTexture
        {
            get
            {
                if (State != MediaState.Playing)
                    return null;

                // Only valid while playing; during the first pass the current index has been
                // copied just before this is read.
                return _videoTextureCache[_cacheFrameIndex];
            }
        }

        private VideoPlayer _videoPlayer;

        private Texture2D[] _videoTextureCache;
        Color[] buffer;

        private bool _playCache;
        private int _cacheFrameIndex;
        private float _cacheelapsedTime;

        private ContentManager _content;

        public CachedVideo(String assetName)
        {
            //Grab the video from the given assetname, and pre-allocate our pixelbuffer.
            Video video = Microbes.Instance.Content.Load<Video>(assetName);
            // One shared pixel buffer sized to the video, reused for every frame copy.
            buffer = new Color[video.Width * video.Height];

            //Generate a video player for this video.
            _videoPlayer = new VideoPlayer();
            // Plays once, muted; repeats come from the cache.
            _videoPlayer.IsLooped = false;
            _videoPlayer.IsMuted = true;
            _videoPlayer.Play(video);

            //Set the flag to play the video, rather than the cached textures.
            _playCache = false;
            //Calculate the duration of a frame
            FrameDuration = (video.FramesPerSecond == 0) ? float.MaxValue : (1f / video.FramesPerSecond);
            //Calculate the number of frames in the video.
            NumberofFrames = (int)(video.Duration.TotalSeconds * video.FramesPerSecond);
            //Pre allocate the number of frames (Nx4mbish).
            _videoTextureCache = new Texture2D[NumberofFrames];

            //Set the current index of the frame to 0.
            _cacheFrameIndex = 0;
        }

        public void Update(GameTime gameTime)
        {
            //If we're still playing the video, not the cached textures, 
            //grab the playhead position and draw that to our array, until 
            //we've reached that number, and we then should read through 
            //the cached textures.
            if (!_playCache)
            {
                // Reports Playing while the video player plays the first pass.
                if (_videoPlayer.State == MediaState.Playing)
                {
                    State = MediaState.Playing;
                }

                double elapsedTime = _videoPlayer.PlayPosition.TotalSeconds;
                
                // Frames skipped between updates are never copied and stay null in the cache.
                _cacheFrameIndex = (int)(elapsedTime / FrameDuration);
                if (_cacheFrameIndex < NumberofFrames)
                {
                    copyFrame(_cacheFrameIndex, _videoPlayer.GetTexture());
                }

                //If we've read all of the frames, switch to the cached textures.
                if (_cacheFrameIndex >= NumberofFrames || _videoPlayer.State == MediaState.Stopped)
                {
                    _playCache = true;
                    //protect from overindexing if it's wrong number in the content pipeline
                    _cacheFrameIndex %= NumberofFrames;
                    copyFrame(_cacheFrameIndex, _videoPlayer.GetTexture());
                }
            }
            else
            {
                //Only advance the cached frames while playing.
                if (State != MediaState.Playing)
                    return;

                _cacheelapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                //If we need to skip to the next frame, update this.
                while (_cacheelapsedTime >= FrameDuration)
                {
                    _cacheelapsedTime -= FrameDuration;
                    _cacheFrameIndex++;
                }

                //Wrap around to the first frame after the last one.
                _cacheFrameIndex = _cacheFrameIndex % NumberofFrames;
            }
        }

        public void Stop()
        {
            State = MediaState.Stopped;
            if (!_playCache)
            {
                _videoPlayer.Pause();
            }
            else
            {
                // Stopping after caching rewinds to the first frame; Resume then plays from there.
                _cacheFrameIndex = 0;
            }
        }

        public void Resume()
        {
            State = MediaState.Playing;
            if (!_playCache)
            {
                _videoPlayer.Resume();
            }
        }

        public void Pause()
        {
            State = MediaState.Paused;
            if (!_playCache)
            {
                _videoPlayer.Pause();
            }
        }

        private void copyFrame(int index, Texture2D from)
        {
            //Copy the contents of from to '_VideoTextureCache[index]'
            from.GetData<Color>(buffer);
            // A texture is made on an index's first copy; copying the index again reuses it.
            if (_videoTextureCache[index] == null)
                _videoTextureCache[index] = new Texture2D(Microbes.ScreenManager.GraphicsDevice, from.Width, from.Height);
            _videoTextureCache[index].SetData<Color>(buffer);
        }
    }
}

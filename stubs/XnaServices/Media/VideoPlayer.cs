// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Media.VideoPlayer, which MonoGame DesktopGL lacks.
// Video playback is a device/renderer service that is not rebuilt here: this player plays nothing.
// It stays Stopped at position zero and has no frame to give.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>
    /// Plain stand-in for a video player that plays nothing.
    /// </summary>
    public sealed class VideoPlayer
    {
        /// <summary>
        /// Whether playback would start again at the end.
        /// </summary>
        public bool IsLooped { get; set; }

        /// <summary>
        /// Whether the soundtrack would be silent.
        /// </summary>
        public bool IsMuted { get; set; }

        /// <summary>
        /// Always Stopped: nothing plays.
        /// </summary>
        public MediaState State
        {
            get { return MediaState.Stopped; }
        }

        /// <summary>
        /// Always zero: nothing plays.
        /// </summary>
        public TimeSpan PlayPosition
        {
            get { return TimeSpan.Zero; }
        }

        /// <summary>
        /// Would start the video; plays nothing.
        /// </summary>
        public void Play(Video video)
        {
        }

        /// <summary>
        /// Would pause playback; nothing plays.
        /// </summary>
        public void Pause()
        {
        }

        /// <summary>
        /// Would resume playback; nothing plays.
        /// </summary>
        public void Resume()
        {
        }

        /// <summary>
        /// The current frame: none, as nothing is decoded.
        /// </summary>
        public Texture2D GetTexture()
        {
            return null;
        }
    }
}

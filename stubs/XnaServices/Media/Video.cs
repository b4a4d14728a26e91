// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Media.Video, which MonoGame DesktopGL lacks.
// Video decoding is a platform service that is not rebuilt here: there is no video content reader,
// so no Video is ever loaded, and this type only lets its callers compile.
using System;

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>
    /// Plain stand-in for a video asset.
    /// </summary>
    public sealed class Video
    {
        /// <summary>
        /// Frame width in pixels.
        /// </summary>
        public int Width { get; }

        /// <summary>
        /// Frame height in pixels.
        /// </summary>
        public int Height { get; }

        /// <summary>
        /// Frames per second.
        /// </summary>
        public float FramesPerSecond { get; }

        /// <summary>
        /// Running time.
        /// </summary>
        public TimeSpan Duration { get; }
    }
}

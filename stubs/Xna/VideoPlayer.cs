// Stand-in for XNA's Video and VideoPlayer (Microsoft.Xna.Framework.Media). On DesktopGL
// MonoGame's Video cannot be created ("Video is not implemented on this platform") and
// its VideoPlayer throws, so these replace them: the video's .xnb is read by the reader
// below, and the player plays a video for its Duration, showing a black frame of the
// video's size. No picture and no sound are decoded.

using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Video
    {
        public TimeSpan Duration { get; internal set; }
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        internal GraphicsDevice GraphicsDevice;
    }

    // Reads the .xnb written by MonoGame's VideoWriter (file name, duration in ms,
    // width, height, frames per second, soundtrack type).
    class VideoStandInReader : ContentTypeReader<Video>
    {
        [ModuleInitializer]
        internal static void Register()
        {
            ContentTypeReaderManager.AddTypeCreator("Microsoft.Xna.Framework.Content.VideoReader", () => new VideoStandInReader());
        }

        protected override Video Read(ContentReader input, Video existingInstance)
        {
            Video video = new Video();
            input.ReadObject<string>();
            video.Duration = TimeSpan.FromMilliseconds(input.ReadObject<int>());
            video.Width = input.ReadObject<int>();
            video.Height = input.ReadObject<int>();
            input.ReadObject<float>();
            input.ReadObject<int>();
            video.GraphicsDevice = input.GetGraphicsDevice();
            return video;
        }
    }

    public sealed class VideoPlayer
    {
        Video video;
        Texture2D texture;
        Stopwatch clock = new Stopwatch();
        bool playing;

        public VideoPlayer()
        {
        }

        public MediaState State
        {
            get
            {
                if (playing && clock.Elapsed >= video.Duration)
                    playing = false;
                return playing ? MediaState.Playing : MediaState.Stopped;
            }
        }

        public void Play(Video video)
        {
            this.video = video;
            if (texture != null)
                texture.Dispose();
            texture = new Texture2D(video.GraphicsDevice, video.Width, video.Height);
            Color[] black = new Color[video.Width * video.Height];
            for (int i = 0; i < black.Length; i++)
                black[i] = Color.Black;
            texture.SetData(black);
            clock.Restart();
            playing = true;
        }

        public void Stop()
        {
            playing = false;
            clock.Stop();
        }

        public Texture2D GetTexture()
        {
            return texture;
        }
    }
}

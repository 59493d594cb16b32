// Stand-ins for the parts of XNA 4's Microsoft.Xna.Framework.Media that MonoGame's DesktopGL lacks.
// MediaPlayer hands songs on to MonoGame's player, keeps the time the song has been heard, and adds the visualizer:
// samples and spectrum of the playing song, decoded from its .ogg with NVorbis. Video and VideoPlayer stand in for
// video playback (a renderer, not rebuilt): a video lasts for its duration and shows a blank frame of its size.
extern alias MonoGame;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NVorbis;
using Player = MonoGame::Microsoft.Xna.Framework.Media.MediaPlayer;

namespace Microsoft.Xna.Framework.Media
{
    public static class MediaPlayer
    {
        static readonly PropertyInfo Song_File = typeof(Song).GetProperty("FilePath", BindingFlags.Instance | BindingFlags.NonPublic);
        static string Playing_File, Decoded_File;
        static float[] Decoded;
        static int Decoded_Rate;
        static readonly Stopwatch Played = new Stopwatch(); // MonoGame's PlayPosition is its decoder's, ahead of what is heard
        static readonly double[] Cosine = new double[VisualizationData.Size * 2], Sine = new double[VisualizationData.Size * 2];

        static MediaPlayer()
        {
            for (int n = 0; n < Cosine.Length; n++)
            {
                Cosine[n] = Math.Cos(2 * Math.PI * n / Cosine.Length);
                Sine[n] = Math.Sin(2 * Math.PI * n / Sine.Length);
            }
        }

        public static bool IsVisualizationEnabled { get; set; }
        public static bool IsRepeating { get { return Player.IsRepeating; } set { Player.IsRepeating = value; } }
        public static MediaState State { get { return Player.State; } }
        public static TimeSpan PlayPosition { get { return State == MediaState.Stopped ? TimeSpan.Zero : Played.Elapsed; } }

        public static void Play(Song song)
        {
            Playing_File = (string)Song_File.GetValue(song);
            Player.Play(song);
            Played.Restart();
        }
        public static void Stop() { Player.Stop(); Played.Reset(); }
        public static void Pause() { Player.Pause(); Played.Stop(); }
        public static void Resume() { Player.Resume(); Played.Start(); }

        public static void GetVisualizationData(VisualizationData data)
        {
            float[] samples = new float[VisualizationData.Size * 2];
            if (IsVisualizationEnabled && State == MediaState.Playing)
            {
                if (Decoded_File != Playing_File) Decode(Playing_File);
                int start = (int)(PlayPosition.TotalSeconds * Decoded_Rate);
                for (int i = 0; i < samples.Length && start + i < Decoded.Length; i++) samples[i] = Decoded[start + i];
            }
            for (int k = 0; k < VisualizationData.Size; k++)
            {
                data.Sample_Values[k] = MathHelper.Clamp(samples[k], -1, 1);
                double re = 0, im = 0;
                for (int n = 0; n < samples.Length; n++)
                {
                    re += samples[n] * Cosine[k * n % samples.Length];
                    im -= samples[n] * Sine[k * n % samples.Length];
                }
                // the amplitude in decibels, from -60 dB (0) to 0 dB (1)
                double amplitude = 2 * Math.Sqrt(re * re + im * im) / samples.Length;
                data.Frequency_Values[k] = amplitude > 0 ? MathHelper.Clamp((float)(1 + Math.Log10(amplitude) / 3), 0, 1) : 0;
            }
        }

        // the song's samples, its channels mixed to one
        static void Decode(string file)
        {
            using (VorbisReader reader = new VorbisReader(file))
            {
                float[] frames = new float[reader.TotalSamples * reader.Channels];
                int read = 0, count;
                while (read < frames.Length && (count = reader.ReadSamples(frames, read, frames.Length - read)) > 0) read += count;
                Decoded = new float[read / reader.Channels];
                for (int i = 0; i < Decoded.Length; i++)
                    for (int c = 0; c < reader.Channels; c++) Decoded[i] += frames[i * reader.Channels + c] / reader.Channels;
                Decoded_Rate = reader.SampleRate;
            }
            Decoded_File = file;
        }
    }

    public class VisualizationData
    {
        internal const int Size = 256;
        internal readonly float[] Frequency_Values = new float[Size];
        internal readonly float[] Sample_Values = new float[Size];

        public ReadOnlyCollection<float> Frequencies { get; }
        public ReadOnlyCollection<float> Samples { get; }

        public VisualizationData()
        {
            Frequencies = new ReadOnlyCollection<float>(Frequency_Values);
            Samples = new ReadOnlyCollection<float>(Sample_Values);
        }
    }

    public sealed class Video
    {
        internal Texture2D Frame;

        public TimeSpan Duration { get; internal set; }
        public int Width { get; internal set; }
        public int Height { get; internal set; }
    }

    public sealed class VideoPlayer
    {
        readonly Stopwatch Clock = new Stopwatch();
        Video Playing;

        // Content.Load<Video> reads a video's .xnb through the reader below; both games make a VideoPlayer before loading content.
        static VideoPlayer()
        {
            ContentTypeReaderManager.AddTypeCreator("Microsoft.Xna.Framework.Content.VideoReader", () => new VideoReader());
        }

        /// <summary>
        /// Volume is kept but changes nothing, since no sound is played, unlike XNA, where it sets
        /// the video's sound volume.
        /// </summary>
        public float Volume { get; set; } = 1;

        public MediaState State
        {
            get { return Playing != null && Clock.Elapsed < Playing.Duration ? MediaState.Playing : MediaState.Stopped; }
        }

        public void Play(Video video)
        {
            Playing = video;
            Clock.Restart();
        }

        public void Stop() { Playing = null; }

        public Texture2D GetTexture() { return Playing == null ? null : Playing.Frame; }

        class VideoReader : ContentTypeReader<Video>
        {
            protected override Video Read(ContentReader input, Video existingInstance)
            {
                // The video file's path is read and dropped, so no frame is ever decoded from it.
                input.ReadObject<string>();
                Video video = new Video { Duration = TimeSpan.FromMilliseconds(input.ReadObject<int>()), Width = input.ReadObject<int>(), Height = input.ReadObject<int>() };
                // Frames per second and the soundtrack type are read only to keep the reader in
                // step with the stream.
                input.ReadObject<float>();
                input.ReadObject<int>();
                GraphicsDevice device = ((IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
                video.Frame = new Texture2D(device, video.Width, video.Height);
                return video;
            }
        }
    }
}

// Stand-in for UnityEngine.Video.VideoPlayer: a player without decoding. Prepare reads the video's
// size, length and frame rate from an MP4/MOV file (or URL); playing advances time in the frame
// loop and raises started, loopPointReached and (when looping) wraps around, as Unity's player does.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip,
        Url
    }

    public sealed class VideoClip : Object
    {
        public string originalPath { get; internal set; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        private static readonly HttpClient http = new HttpClient();
        [NonSerialized] private bool preparing;
        [NonSerialized] private bool prepared;
        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;
        [NonSerialized] private double playTime;
        [NonSerialized] private float lastFrameTime;
        [NonSerialized] private Texture2D frameTexture;

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        public VideoSource source { get; set; } = VideoSource.VideoClip;
        public string url { get; set; }
        public VideoClip clip { get; set; }
        public RenderTexture targetTexture { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public float playbackSpeed { get; set; } = 1f;

        public bool isPrepared => prepared;
        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;

        /// <summary>The current frame (the video's size; its pixels are not decoded).</summary>
        public Texture texture => prepared ? (Texture)targetTexture ?? frameTexture : null;

        public double length { get; private set; }
        public double frameRate { get; private set; }
        public uint width { get; private set; }
        public uint height { get; private set; }

        public double time
        {
            get => playTime;
            set => playTime = Math.Max(0.0, length > 0 ? Math.Min(value, length) : value);
        }

        /// <summary>Reads the video's properties; prepareCompleted is raised on the main thread once they are known.</summary>
        public void Prepare()
        {
            if (prepared || preparing) return;
            preparing = true;
            var path = source == VideoSource.Url ? url : clip?.originalPath;
            var context = PlayerLoop.Context;
            Task.Run(async () =>
            {
                string failure = null;
                Mp4Info info = default;
                try
                {
                    var data = await ReadAsync(path);
                    // Only MP4/MOV containers can be read, so a WebM file, which Unity's player
                    // can also play, fails to prepare here and raises errorReceived.
                    if (!Mp4Info.TryRead(data, out info)) failure = "Unsupported video: " + path;
                }
                catch (Exception e) when (e is IOException || e is HttpRequestException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
                {
                    failure = e.Message;
                }
                void Done(object _) => Prepared(info, failure);
                if (context != null) context.Post(Done, null);
                else Done(null);
            });
        }

        private static async Task<byte[]> ReadAsync(string path)
        {
            if (string.IsNullOrEmpty(path)) throw new ArgumentException("No video to prepare");
            if (Uri.TryCreate(path, UriKind.Absolute, out var u) && (u.Scheme == Uri.UriSchemeHttp || u.Scheme == Uri.UriSchemeHttps)) return await http.GetByteArrayAsync(u);
            return await File.ReadAllBytesAsync(Uri.TryCreate(path, UriKind.Absolute, out var f) && f.IsFile ? f.LocalPath : path);
        }

        private void Prepared(Mp4Info info, string failure)
        {
            // A player stopped while preparing drops what it read.
            if (!preparing || this == null) return;
            preparing = false;
            if (failure != null)
            {
                playing = false;
                Debug.LogError("VideoPlayer cannot play url : " + failure);
                errorReceived?.Invoke(this, failure);
                return;
            }
            length = info.Duration;
            frameRate = info.FrameRate;
            width = info.Width;
            height = info.Height;
            frameTexture = new Texture2D((int)info.Width, (int)info.Height) { name = "VideoFrame" };
            prepared = true;
            prepareCompleted?.Invoke(this);
            if (playing) Begin();
        }

        /// <summary>Plays from the current time (preparing first if needed).</summary>
        public void Play()
        {
            if (playing && !paused) return;
            var wasPaused = paused;
            playing = true;
            paused = false;
            if (!prepared)
            {
                Prepare();
                return;
            }
            if (!wasPaused) Begin();
            else lastFrameTime = Time.time;
        }

        private void Begin()
        {
            lastFrameTime = Time.time;
            PlayerLoop.OnUpdate -= Tick;
            PlayerLoop.OnUpdate += Tick;
            started?.Invoke(this);
        }

        public void Stop()
        {
            preparing = false;
            playing = false;
            paused = false;
            playTime = 0;
            prepared = false;
            frameTexture = null;
            PlayerLoop.OnUpdate -= Tick;
        }

        private void Tick()
        {
            if (this == null)
            {
                PlayerLoop.OnUpdate -= Tick;
                return;
            }
            var now = Time.time;
            var dt = now - lastFrameTime;
            lastFrameTime = now;
            if (!isPlaying || !isActiveAndEnabled) return;
            playTime += dt * playbackSpeed;
            if (length <= 0 || playTime < length) return;
            loopPointReached?.Invoke(this);
            if (isLooping) playTime %= length;
            else
            {
                playTime = length;
                playing = false;
                PlayerLoop.OnUpdate -= Tick;
            }
        }

        /// <summary>What an MP4/MOV's movie header and first video track header say.</summary>
        private struct Mp4Info
        {
            public double Duration;
            public double FrameRate;
            public uint Width;
            public uint Height;
            private uint trackScale;
            private bool videoTrack;

            public static bool TryRead(byte[] d, out Mp4Info info)
            {
                info = default;
                var found = Scan(d, 0, d.Length, ref info);
                // When the video track's first time-to-sample entry gives no frame rate, 30 is
                // reported; Unity's player reports the rate the video itself carries.
                if (info.FrameRate <= 0) info.FrameRate = 30;
                return found && info.Width > 0 && info.Height > 0;
            }

            private static uint U32(byte[] d, int i) => (uint)((d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]);

            private static ulong U64(byte[] d, int i) => ((ulong)U32(d, i) << 32) | U32(d, i + 4);

            private static bool Scan(byte[] d, int start, int end, ref Mp4Info info)
            {
                var found = false;
                var i = start;
                while (i + 8 <= end)
                {
                    long size = U32(d, i);
                    var type = System.Text.Encoding.ASCII.GetString(d, i + 4, 4);
                    var header = 8;
                    if (size == 1 && i + 16 <= end)
                    {
                        size = (long)U64(d, i + 8);
                        header = 16;
                    }
                    else if (size == 0) size = end - i;
                    if (size < header || i + size > end) break;
                    var body = i + header;
                    var boxEnd = (int)(i + size);
                    switch (type)
                    {
                        case "trak":
                            info.videoTrack = false;
                            found |= Scan(d, body, boxEnd, ref info);
                            break;
                        case "moov":
                        case "mdia":
                        case "minf":
                        case "stbl":
                            found |= Scan(d, body, boxEnd, ref info);
                            break;
                        case "mvhd":
                            var v1 = d[body] == 1;
                            var scale = U32(d, body + (v1 ? 20 : 12));
                            var duration = v1 ? U64(d, body + 24) : U32(d, body + 16);
                            if (scale > 0) info.Duration = (double)duration / scale;
                            break;
                        case "tkhd":
                            var off = body + (d[body] == 1 ? 88 : 76);
                            var w = U32(d, off) >> 16;
                            var h = U32(d, off + 4) >> 16;
                            if (w > 0 && h > 0 && info.Width == 0)
                            {
                                info.Width = w;
                                info.Height = h;
                                info.videoTrack = true;
                                found = true;
                            }
                            break;
                        case "mdhd":
                            info.trackScale = U32(d, body + (d[body] == 1 ? 20 : 12));
                            break;
                        case "stts":
                            // the first time-to-sample entry: sample count, then duration per sample
                            if (info.videoTrack && info.FrameRate <= 0 && U32(d, body + 4) > 0)
                            {
                                var delta = U32(d, body + 12);
                                if (delta > 0 && info.trackScale > 0) info.FrameRate = (double)info.trackScale / delta;
                            }
                            break;
                    }
                    i = boxEnd;
                }
                return found;
            }
        }
    }
}

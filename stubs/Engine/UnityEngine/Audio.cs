// Stand-in for UnityEngine.AudioListener, AudioSource and AudioClip: volumes and play state as plain
// state; a playing source advances its time in the frame loop and stops at the clip's end (nothing is heard).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public float length => frequency == 0 ? 0f : (float)samples / frequency;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };

        private float[] data = new float[0];

        /// <summary>Keeps the samples (channels interleaved, -1..1) from offsetSamples on.</summary>
        public bool SetData(float[] samples, int offsetSamples)
        {
            var start = offsetSamples * channels;
            if (data.Length < start + samples.Length) System.Array.Resize(ref data, start + samples.Length);
            samples.CopyTo(data, start);
            return true;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        /// <summary>The master volume, 0..1.</summary>
        public static float volume { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        [System.NonSerialized] private bool playing;
        [System.NonSerialized] private float playTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        /// <summary>Playing, not paused and not yet at the clip's end (which the frame loop notices as time passes).</summary>
        public bool isPlaying
        {
            get
            {
                Advance();
                return playing && !paused;
            }
        }

        [System.NonSerialized] private float started;
        [System.NonSerialized] private bool paused;

        private void Advance()
        {
            if (!playing || paused) return;
            playTime = (Time.time - started) * pitch;
            var length = clip != null ? clip.length : 0f;
            if (length <= 0f) return;
            if (playTime < length) return;
            if (loop) playTime %= length;
            else
            {
                playTime = 0f;
                playing = false;
            }
        }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            paused = false;
            playTime = 0f;
            started = Time.time;
        }

        public void Pause()
        {
            Advance();
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            started = Time.time - playTime / Mathf.Max(0.0001f, pitch);
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            playTime = 0f;
        }
    }
}

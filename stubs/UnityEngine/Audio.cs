// Stand-in for Unity's audio (Unity engine): AudioClip, AudioSource, AudioListener; UnityEngine.Audio's AudioMixer,
// AudioMixerGroup, AudioMixerSnapshot. Nothing sounds; a source "plays" for its clip's length.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int samples => (int)(length * frequency);
        public int frequency { get; set; } = 44100;
        public int channels { get; set; } = 2;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private bool _paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying => _playing && !_paused;
        public AudioClip LastOneShot { get; private set; }

        public void Play()
        {
            _playing = clip != null;
            _paused = false;
            time = 0f;
        }

        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayScheduled(double time) => Play();

        public void PlayOneShot(AudioClip oneShot) => LastOneShot = oneShot;
        public void PlayOneShot(AudioClip oneShot, float volumeScale) => LastOneShot = oneShot;

        public void Stop()
        {
            _playing = false;
            _paused = false;
            time = 0f;
        }

        public void Pause() => _paused = true;
        public void UnPause() => _paused = false;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
        }

        private void Update()
        {
            if (!isPlaying) return;
            time += Time.deltaTime * pitch;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
        public bool ClearFloat(string name) => _values.Remove(name);
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => new[] { new AudioMixerGroup { name = subPath, audioMixer = this } };
        public AudioMixerSnapshot FindSnapshot(string name) => new AudioMixerSnapshot { name = name, audioMixer = this };
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }

        public void TransitionTo(float timeToReach)
        {
        }
    }
}

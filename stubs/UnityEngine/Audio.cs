// Stand-in for Unity's audio (Unity engine): AudioClip, AudioSource; UnityEngine.Audio's AudioMixer.
// Nothing sounds; a source "plays" for its clip's length.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private bool _paused;

        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float time { get; set; }
        public bool isPlaying => _playing && !_paused;
        public AudioClip LastOneShot { get; private set; }

        public void Play()
        {
            _playing = clip != null;
            _paused = false;
            time = 0f;
        }

        public void PlayOneShot(AudioClip oneShot) => LastOneShot = oneShot;

        public void Stop()
        {
            _playing = false;
            _paused = false;
            time = 0f;
        }

        public void Pause() => _paused = true;
        public void UnPause() => _paused = false;

        private void Update()
        {
            if (!isPlaying) return;
            time += Time.deltaTime * pitch;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        /// <summary>
        /// SetFloat accepts any name and returns true here, while Unity's returns false when the
        /// mixer exposes no parameter of that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }
    }
}

// Stand-in for UnityEngine.ParticleSystem and the legacy ParticleEmitter (Unity engine): play state and the main
// module's duration only; a non-looping system stops after its duration.
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public class ParticleSystem : Component
    {
        internal float _duration = 5f;
        internal bool _loop = true;
        internal bool _playOnAwake = true;
        internal float _simulationSpeed = 1f;
        private bool _playing;
        private bool _paused;

        public bool isPlaying => _playing && !_paused;
        public float time { get; set; }
        /// <summary>
        /// Nothing here ever raises the count, so it stays 0, unlike Unity, where it reports the
        /// particles that are alive.
        /// </summary>
        public int particleCount { get; private set; }
        public MainModule main => new MainModule(this);

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            _playing = true;
            _paused = false;
            time = 0f;
            if (withChildren) Children(p => p.Play(false));
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            _playing = false;
            _paused = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) particleCount = 0;
            if (withChildren) Children(p => p.Stop(false, stopBehavior));
        }

        private void Children(Action<ParticleSystem> act)
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (p != this) act(p);
            }
        }

        private void Awake()
        {
            if (_playOnAwake) _playing = true;
        }

        private void Update()
        {
            if (!isPlaying) return;
            time += Time.deltaTime * _simulationSpeed;
            if (!_loop && time >= _duration)
            {
                _playing = false;
                particleCount = 0;
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _ps;

            internal MainModule(ParticleSystem ps)
            {
                _ps = ps;
            }

            public float duration { get => _ps._duration; set => _ps._duration = value; }
        }
    }

    public class ParticleEmitter : Component
    {
    }
}

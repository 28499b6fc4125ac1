// Stand-in for UnityEngine.ParticleSystem and the legacy ParticleEmitter (Unity engine): play state and module
// values only; a non-looping system stops after its duration.
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2
    }

    public class ParticleSystem : Component
    {
        internal float _duration = 5f;
        internal bool _loop = true;
        internal bool _playOnAwake = true;
        internal float _simulationSpeed = 1f;
        internal int _maxParticles = 1000;
        internal MinMaxCurve _startLifetime = 5f;
        internal MinMaxCurve _startSpeed = 5f;
        internal MinMaxCurve _startSize = 1f;
        internal MinMaxCurve _startDelay = 0f;
        internal MinMaxCurve _gravityModifier = 0f;
        internal MinMaxGradient _startColor = Color.white;
        internal ParticleSystemSimulationSpace _space;
        internal bool _emissionEnabled = true;
        internal MinMaxCurve _rateOverTime = 10f;
        private bool _playing;
        private bool _paused;

        public bool isPlaying => _playing && !_paused;
        public bool isPaused => _paused;
        public bool isStopped => !_playing;
        public bool isEmitting => isPlaying && _emissionEnabled;
        public float time { get; set; }
        public int particleCount { get; private set; }
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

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

        public void Pause(bool withChildren = true)
        {
            _paused = true;
            if (withChildren) Children(p => p.Pause(false));
        }

        public void Clear(bool withChildren = true)
        {
            particleCount = 0;
            if (withChildren) Children(p => p.Clear(false));
        }

        public void Emit(int count) => particleCount = Math.Min(_maxParticles, particleCount + count);

        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            time = restart ? t : time + t;
        }

        public bool IsAlive(bool withChildren = true) => _playing || particleCount > 0;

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
            public bool loop { get => _ps._loop; set => _ps._loop = value; }
            public bool playOnAwake { get => _ps._playOnAwake; set => _ps._playOnAwake = value; }
            public float simulationSpeed { get => _ps._simulationSpeed; set => _ps._simulationSpeed = value; }
            public int maxParticles { get => _ps._maxParticles; set => _ps._maxParticles = value; }
            public MinMaxCurve startLifetime { get => _ps._startLifetime; set => _ps._startLifetime = value; }
            public MinMaxCurve startSpeed { get => _ps._startSpeed; set => _ps._startSpeed = value; }
            public MinMaxCurve startSize { get => _ps._startSize; set => _ps._startSize = value; }
            public MinMaxCurve startDelay { get => _ps._startDelay; set => _ps._startDelay = value; }
            public MinMaxCurve gravityModifier { get => _ps._gravityModifier; set => _ps._gravityModifier = value; }
            public MinMaxGradient startColor { get => _ps._startColor; set => _ps._startColor = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => _ps._space; set => _ps._space = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _ps;

            internal EmissionModule(ParticleSystem ps)
            {
                _ps = ps;
            }

            public bool enabled { get => _ps._emissionEnabled; set => _ps._emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => _ps._rateOverTime; set => _ps._rateOverTime = value; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                constantMin = constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }

            public float constant { get => constantMax; set => constantMin = constantMax = value; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float Evaluate(float time) => Mathf.Lerp(constantMin, constantMax, time);
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                colorMin = colorMax = color;
            }

            public Color color { get => colorMax; set => colorMin = colorMax = value; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
        public bool enabled { get; set; } = true;
        public int particleCount { get; private set; }
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;

        public void Emit() => particleCount += (int)minEmission;
        public void Emit(int count) => particleCount += count;
        public void ClearParticles() => particleCount = 0;
    }
}

// Stand-in for the legacy UnityEngine.Animation and AnimationState (Unity engine): a clip plays for its length.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float length => clip?.length ?? 1f;
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        private AnimationState _playing;

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        /// <summary>
        /// Here an unknown name makes a new state, where Unity gives null.
        /// </summary>
        public AnimationState this[string name] => State(name, null);

        private AnimationState State(string name, AnimationClip c)
        {
            if (!_states.TryGetValue(name, out AnimationState s))
            {
                _states[name] = s = new AnimationState { name = name, clip = c ?? new AnimationClip { name = name } };
            }

            return s;
        }

        /// <summary>
        /// Here Play returns true and makes a state for any name, even one with no clip, where
        /// Unity returns false when there is nothing to play.
        /// </summary>
        public bool Play(string animation)
        {
            _playing = State(animation, clip != null && clip.name == animation ? clip : null);
            _playing.time = 0f;
            _playing.enabled = true;
            return true;
        }

        public void Stop()
        {
            if (_playing != null) _playing.enabled = false;
            _playing = null;
        }

        public IEnumerator GetEnumerator() => _states.Values.GetEnumerator();

        private void Update()
        {
            if (_playing == null) return;
            _playing.time += Time.deltaTime * _playing.speed;
            if (_playing.time >= _playing.length && (_playing.wrapMode == WrapMode.Default || _playing.wrapMode == WrapMode.Once) && wrapMode != WrapMode.Loop) Stop();
        }
    }
}

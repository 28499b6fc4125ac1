// Stand-in for UnityEngine.Animator and its data (Unity engine): parameters keep their values; Play starts a
// state that lasts one second (scaled by speed) and then returns to the entry state, so waits on it end;
// animation events run as the prefab describes them (StateEvent).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string _name;

        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool IsName(string name) => name == _name || name == "Base Layer." + _name;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> _params = new Dictionary<int, object>();
        private string _state = "";
        private float _stateTime;
        private float _stateLength = 1f;

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") h = (h ^ c) * 16777619;
                return (int)h;
            }
        }

        private T Get<T>(int id) => _params.TryGetValue(id, out object v) && v is T t ? t : default;

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        /// <summary>
        /// The trigger stays true here, so GetBool reads it back until the id is set again. Unity
        /// clears a trigger once a transition uses it.
        /// </summary>
        public void SetTrigger(int id)
        {
            _params[id] = true;
            Enter(id, 0, true);
        }

        public void SetBool(string name, bool value) => _params[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => _params[id] = value;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);

        public void SetInteger(int id, int value)
        {
            bool changed = GetInteger(id) != value || !_params.ContainsKey(id);
            _params[id] = value;
            if (changed) Enter(id, value, false);
        }

        // Stand-in data: the animation events of the controller's clips, as a prefab's description gives them
        // ("m_Events"): a trigger, or an int parameter taking a value, enters a state whose clip calls Function on the
        // object's components Time seconds later (scaled by speed); leaving the state first drops its events.
        [Serializable]
        public class StateEvent
        {
            public string Parameter;
            public int Value;
            public float Time = 1f;
            public string Function;
        }

        internal List<StateEvent> _events;
        private List<KeyValuePair<StateEvent, float>> _pending;

        private void Enter(int id, int value, bool trigger)
        {
            if (_events == null) return;
            _pending?.RemoveAll(p => StringToHash(p.Key.Parameter) == id);
            foreach (StateEvent e in _events)
            {
                if (StringToHash(e.Parameter) != id || (!trigger && e.Value != value)) continue;
                (_pending = _pending ?? new List<KeyValuePair<StateEvent, float>>()).Add(new KeyValuePair<StateEvent, float>(e, e.Time));
            }
        }

        private void RunEvents(float deltaTime)
        {
            if (_pending == null || _pending.Count == 0) return;
            foreach (var p in _pending.ToArray())
            {
                int i = _pending.IndexOf(p);
                if (i < 0) continue;
                float left = p.Value - deltaTime * speed;
                if (left > 0f)
                {
                    _pending[i] = new KeyValuePair<StateEvent, float>(p.Key, left);
                    continue;
                }

                _pending.RemoveAt(i);
                gameObject.SendMessage(p.Key.Function, SendMessageOptions.DontRequireReceiver);
            }
        }
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public int GetInteger(int id) => Get<int>(id);
        public void SetFloat(int id, float value) => _params[id] = value;

        /// <summary>
        /// The layer is ignored here, where Unity plays the state on that layer. The length comes
        /// from the controller clip named like the state (at least 0.01 s), or is 1 s when no clip
        /// has that name.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            _state = stateName ?? "";
            _stateLength = 1f;
            foreach (AnimationClip c in runtimeAnimatorController?.animationClips ?? new AnimationClip[0])
            {
                if (c != null && c.name == _state) _stateLength = Math.Max(0.01f, c.length);
            }

            _stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * _stateLength;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // layerIndex is ignored here. Once a state has run out, its name is empty, yet
            // normalizedTime still reports the elapsed time over the old length.
            return new AnimatorStateInfo { _name = _state, length = _stateLength, speed = speed, normalizedTime = _stateTime / _stateLength };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (_state.Length == 0) return new AnimatorClipInfo[0];
            return new[] { new AnimatorClipInfo { clip = new AnimationClip { name = _state, length = _stateLength }, weight = 1f } };
        }

        public void Update(float deltaTime)
        {
            RunEvents(deltaTime);
            if (_state.Length == 0) return;
            _stateTime += deltaTime * speed;
            if (_stateTime >= _stateLength) _state = "";
        }

        private void Update() => Update(Time.deltaTime);
    }
}

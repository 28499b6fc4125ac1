// Stand-in for UnityEngine.Playables.PlayableDirector (Unity engine): plays its asset over frames of game time; at the
// end it holds, loops or stops (firing stopped) as extrapolationMode says.
using System;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    public enum DirectorWrapMode
    {
        Hold,
        Loop,
        None
    }

    /// <summary>
    /// Unity's PlayableDirector also has Pause, Resume, time and state, but this stub defines none
    /// of them, so only Play and Stop change its state.
    /// </summary>
    public class PlayableDirector : Behaviour
    {
        [SerializeField] private bool _playOnAwake = true;
        [SerializeField] private DirectorWrapMode _extrapolationMode = DirectorWrapMode.None;
        [SerializeField] private double _initialTime;
        private PlayableAsset _playableAsset;
        private PlayState _state = PlayState.Paused;
        private bool _started;
        private double _time;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> stopped;

        public double duration
        {
            get { return _playableAsset != null ? _playableAsset.duration : 0.0; }
        }

        public void Play()
        {
            _started = true;
            _state = PlayState.Playing;
            played?.Invoke(this);
        }

        public void Play(PlayableAsset asset)
        {
            _playableAsset = asset;
            _time = _initialTime;
            Play();
        }

        public void Play(PlayableAsset asset, DirectorWrapMode mode)
        {
            _extrapolationMode = mode;
            Play(asset);
        }

        public void Stop()
        {
            var wasStarted = _started;
            _started = false;
            _state = PlayState.Paused;
            _time = _initialTime;
            if (wasStarted)
            {
                stopped?.Invoke(this);
            }
        }

        /// <summary>
        /// Unity starts a director with playOnAwake as the component awakes, while this stub waits
        /// until Start and also needs an asset already set.
        /// </summary>
        private void Start()
        {
            if (_playOnAwake && _playableAsset != null)
            {
                Play();
            }
        }

        private void Update()
        {
            if (_state != PlayState.Playing)
            {
                return;
            }
            _time += Time.deltaTime;
            var end = duration;
            if (_time < end)
            {
                return;
            }
            switch (_extrapolationMode)
            {
                case DirectorWrapMode.Loop:
                    _time = end > 0.0 ? _time % end : 0.0;
                    break;
                case DirectorWrapMode.Hold:
                    _time = end;
                    break;
                default:
                    Stop();
                    break;
            }
        }
    }
}

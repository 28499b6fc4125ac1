// Stand-in for UnityEngine.Video.VideoPlayer (Unity engine): plays its clip (or url) over frames of game time. A clip lasts
// its length (1 s for a blank clip or a url); at the end loopPointReached fires and playback stops unless isLooping.
// A missing target camera gets a blank placeholder, as the scene would have set one.
namespace UnityEngine.Video
{
    /// <summary>
    /// Unity's VideoPlayer also has Pause, time, clip, url and isLooping members, but this stub
    /// exposes none of them, so only Play, Stop and Prepare change playback.
    /// </summary>
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        [SerializeField] private Camera _targetCamera;
        [SerializeField] private bool _playOnAwake = true;
        [SerializeField] private bool _isLooping;
        [SerializeField] private string _url = string.Empty;
        private VideoClip _clip;
        private bool _playing;
        private bool _paused;
        private bool _prepared;
        private double _time;

        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;
        public event EventHandler started;

        public Camera targetCamera
        {
            get { return _targetCamera; }
            set { _targetCamera = value; }
        }

        public bool isPlaying
        {
            get { return _playing && !_paused; }
        }

        public double length
        {
            get { return _clip != null ? _clip.length : 1.0; }
        }

        public void Prepare()
        {
            if (_prepared)
            {
                return;
            }
            // Preparation completes at once here, so prepareCompleted fires inside the Prepare or
            // Play call, whereas Unity prepares asynchronously and raises it later.
            _prepared = true;
            prepareCompleted?.Invoke(this);
        }

        public void Play()
        {
            Prepare();
            if (_playing && !_paused)
            {
                return;
            }
            var resumed = _paused;
            _playing = true;
            _paused = false;
            if (!resumed)
            {
                started?.Invoke(this);
            }
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _time = 0;
        }

        private void Awake()
        {
            if (_targetCamera == null)
            {
                var holder = new GameObject("TargetCamera");
                holder.transform.SetParent(transform, false);
                _targetCamera = holder.AddComponent<Camera>();
            }
        }

        private void Start()
        {
            if (_playOnAwake && (_clip != null || !string.IsNullOrEmpty(_url)))
            {
                Play();
            }
        }

        private void Update()
        {
            if (!isPlaying)
            {
                return;
            }
            _time += Time.deltaTime;
            if (_time < length)
            {
                return;
            }
            if (_isLooping)
            {
                _time -= length;
            }
            else
            {
                _time = length;
                _playing = false;
            }
            loopPointReached?.Invoke(this);
        }
    }
}

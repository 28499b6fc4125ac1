/*
 * Plays clips as one-shots through the sibling AudioSource, remembers the name of the last clip
 * started, and reports whether the source is playing.
 */
using UnityEngine;

namespace Other
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioPlayer : MonoBehaviour
    {
        [SerializeField] private AudioClip _consume;
        
        private AudioSource _source;
        
        public string ClipName { get; private set; }
        
        public bool IsPlay {get { return _source.isPlaying; }}
        
        public void Awake()
        {
            _source = GetComponent<AudioSource>();
        }

        public void Play(AudioClip clip)
        {
            // A null clip is ignored and ClipName keeps the previous name; PlayConsume relies on
            // this when _consume is unassigned.
            if (clip != null)
            {
                ClipName = clip.name;
                _source.PlayOneShot(clip);
            }
        }
        
        public void PlayConsume()
        {
            Play(_consume);
        }
    }
}

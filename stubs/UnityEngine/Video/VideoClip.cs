// Stand-in for UnityEngine.Video.VideoClip (Unity engine): a clip asset with its length and frame rate (a blank clip lasts 1 s).
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        [SerializeField] private double _length = 1.0;

        public double length
        {
            get { return _length; }
        }
    }
}

// Stand-in for UnityEngine.Playables.PlayableAsset (Unity engine): an asset that a PlayableDirector plays for its duration.
namespace UnityEngine.Playables
{
    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration
        {
            get { return 0.0; }
        }
    }
}

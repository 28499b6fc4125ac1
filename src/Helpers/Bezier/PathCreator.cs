using UnityEngine;

namespace Helpers.Bezier
{
    // Holds a Bezier path in the scene; subclasses draw it (Paint) and remove the drawing (Clear).
    public class PathCreator : MonoBehaviour
    {
        [SerializeField] private Path _path;

        public Path Path
        {
            get
            {
                if (_path == null)
                {
                    _path = new Path(transform.position);
                }

                return _path;
            }
        }

        public virtual void Paint()
        {
        }

        public virtual void Clear()
        {
        }
    }
}

/*
 * Places a UI arrow on the edge of its parent rect that matches its orientation, either when Show
 * is called or once after the _refresh flag is set in the inspector.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class Arrow :MonoBehaviour
    {
        [SerializeField]
        private RectTransform _parent;
        [SerializeField]
        private Orientation _orientation;

        [SerializeField]
        private bool _refresh;

        private void Update()
        {
            // The flag is cleared before Show runs, so each time it is set causes a single
            // refresh.
            if(!_refresh) return;
            _refresh = false;
            Show();
        }

        public void Show()
        {
            if(_parent==null) return;
            // The offset sign is the opposite of the side: Right gives x = -1, so the subtraction
            // below puts the arrow half a width right of the parent's position. Orientations other
            // than the four sides give zero and keep the arrow at that position.
            Vector3 offset = new Vector3(
                _orientation == Orientation.Right ? 
                    -1 : 
                    _orientation == Orientation.Left ?
                        1 : 
                        0,
                _orientation == Orientation.Up ?
                    -1 :
                    _orientation == Orientation.Down ?
                        1 :
                        0,0
            );
            var arrowRect = GetComponent<RectTransform>();
            var size = _parent.sizeDelta;
            // Example: a parent at (100, 50) with size (200, 80) and orientation Up has a y offset
            // of -1, so the arrow goes to (100, 90).
            arrowRect.position = _parent.position - new Vector3(size.x*0.5f*offset.x, size.y * 0.5f *offset.y,0);
        }
    }
}

// Stand-in for UnityEngine.UI.LayoutGroup and GridLayoutGroup (Unity UI): keeps the grid settings; no layout pass runs headless.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's LayoutGroup, this stub never lays out or moves its children.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] private Vector2 _cellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 _spacing = Vector2.zero;
        [SerializeField] private int _constraintCount = 2;

        public Vector2 cellSize
        {
            get { return _cellSize; }
            set { _cellSize = value; }
        }

        public Vector2 spacing
        {
            get { return _spacing; }
            set { _spacing = value; }
        }

        public int constraintCount
        {
            get { return _constraintCount; }
            set { _constraintCount = Mathf.Max(1, value); }
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    // Fits the height of the inventory's scroll content to its cells and to the cells it may be extended by.
    public class NewInventorySizeFitter : MonoBehaviour
    {
        [SerializeField] private GridLayoutGroup _grid;
        [SerializeField] private RectTransform _content;
        [SerializeField] private float _extra;

        public void Refresh(int extendedSize)
        {
            var cells = extendedSize;
            foreach (Transform child in _grid.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    cells++;
                }
            }

            var rows = Mathf.CeilToInt(cells / (float)Mathf.Max(1, _grid.constraintCount));
            var height = rows * (_grid.cellSize.y + _grid.spacing.y) + _extra;
            _content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
    }
}

/*
 * Maps an index among the active children to a normalised scroll position, spreading the positions
 * evenly between the two ends of the list.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    // Scrolls a list so that its child with the given index comes into view.
    public class ScrollToObject : MonoBehaviour
    {
        [SerializeField] private ScrollRect _scroll;

        public void MoveToObject(int index)
        {
            var content = _scroll.content;
            if (content == null)
            {
                return;
            }

            var count = 0;
            foreach (Transform child in content)
            {
                if (child.gameObject.activeSelf)
                {
                    count++;
                }
            }

            // Inactive children are not counted. With 5 active children, index 2 gives 0.5; a list
            // with 0 or 1 child stays at the start.
            var position = count <= 1 ? 0f : Mathf.Clamp01(index / (float)(count - 1));
            if (_scroll.vertical)
            {
                // The vertical normalised position is 1 at the top, so it is inverted to put index
                // 0 at the top.
                _scroll.verticalNormalizedPosition = 1f - position;
            }
            else
            {
                _scroll.horizontalNormalizedPosition = position;
            }
        }
    }
}

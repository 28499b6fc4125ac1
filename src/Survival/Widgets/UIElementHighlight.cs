using UnityEngine;

namespace Survival.Widgets
{
    // An element of a panel (a button) that is drawn plain or highlighted.
    public class UIElementHighlight : MonoBehaviour
    {
        [SerializeField] private GameObject _default;
        [SerializeField] private GameObject _highlight;

        public void SetDefault()
        {
            _default.SetActive(true);
            _highlight.SetActive(false);
        }

        public void SetHighlight()
        {
            _default.SetActive(false);
            _highlight.SetActive(true);
        }
    }
}

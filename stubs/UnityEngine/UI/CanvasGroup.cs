// Stand-in for UnityEngine.CanvasGroup (Unity UI module): alpha, interactable and blocksRaycasts for a UI subtree;
// Selectable.IsInteractable and the UI raycast honour them.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float _alpha = 1f;
        [SerializeField] private bool _interactable = true;
        [SerializeField] private bool _blocksRaycasts = true;
        [SerializeField] private bool _ignoreParentGroups;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return _blocksRaycasts; }
            set { _blocksRaycasts = value; }
        }

        public bool ignoreParentGroups
        {
            get { return _ignoreParentGroups; }
            set { _ignoreParentGroups = value; }
        }
    }
}

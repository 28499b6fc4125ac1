// Stand-in for UnityEngine.Canvas (Unity UI module): the root of a UI tree; keeps its camera and sorting order.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        private Camera _worldCamera;
        [SerializeField] private int _sortingOrder;

        public Camera worldCamera
        {
            get { return _worldCamera; }
            set { _worldCamera = value; }
        }

        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = value; }
        }
    }
}

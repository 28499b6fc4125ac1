// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity engine): one object hit by an event-system raycast.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unity's module, isValid and Clear are absent here.
    /// </summary>
    public struct RaycastResult
    {
        private GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
            set { _gameObject = value; }
        }

        public float distance;
        public float index;
        public int depth;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector2 screenPosition;

        public override string ToString()
        {
            return "Name: " + (_gameObject != null ? _gameObject.name : "null") + "\ndistance: " + distance + "\nindex: " + index + "\ndepth: " + depth;
        }
    }
}

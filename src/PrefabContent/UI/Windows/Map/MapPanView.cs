/*
 * Pans a given transform by a scaled delta and keeps it inside a collider's bounds.
 */
using UnityEngine;

namespace Survival.Views
{
    public class MapPanView : MonoBehaviour
    {
        #region Serialize Fields

        [SerializeField] private float _velocity;
        [SerializeField] private Collider _colider = null;

        #endregion


        #region Public Methods

        public void Move(Vector3 delta,Transform dummy) {
            dummy.Translate(delta * _velocity);
            // Outside the bounds, the transform snaps to the nearest point on them.
            if (!_colider.bounds.Contains(dummy.position))
            {
                dummy.position = _colider.ClosestPointOnBounds(dummy.position);
            }
        }

        #endregion
    }
}

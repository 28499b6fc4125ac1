/*
 * Handles clicks on the map overlay. A release that moved too far from its press point counts as a
 * drag and is ignored. Otherwise, each UI raycast hit on the Marker layer is checked for a world
 * button, and the first one found takes the click. If none is found, a misclick signal fires and a
 * physics ray from the press point looks for a location on the Marker layer, firing LookAt with
 * its uid.
 */
using Acme.Gui.Abstractions;
using static Survival.Map.MapSignals;
using Survival.Widgets.UI.Button.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Survival.Map
{
    public class UIWorldRaycasterView : AbstractPanel, IPointerClickHandler
    {
        [Inject]
        private LookAt _lookAt;
        [Inject]
        private Misclick _misclick;

        private Camera _cam;
        private int _layerMarker;
        private int _maskMarker;

        private void Start()
        {
            // The layer index filters the UI hits, while the bit mask limits the physics raycast.
            _layerMarker = LayerMask.NameToLayer("Marker");
            _maskMarker = LayerMask.GetMask("Marker");
            _cam = Camera.main;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            var distance = Vector2.Distance(eventData.pressPosition, eventData.position);

            // A gap of more than 10 screen pixels between press and release counts as a drag, so a
            // 12-pixel swipe is dropped.
            if (distance > 10)
            {
                return;
            }

            var raycastResults = new System.Collections.Generic.List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, raycastResults);
            // Only hits on the Marker layer stay as candidates for a world button.
            raycastResults.RemoveAll(f => f.gameObject.layer != _layerMarker);

            foreach (var raycastResult in raycastResults)
            {
                if (ClickButton(raycastResult.gameObject))
                {
                    return;
                }
            }

            _misclick.Fire();
            // The press position is used rather than the release position, which matches where the
            // click began.
            RaycastWorldSpace(eventData.pressPosition);
        }

        private bool ClickButton(GameObject obj)
        {
            var button = obj.GetComponent<IWorldButton>();

            if (button != null)
            {
                button.OnClick();
                return true;
            }

            return false;
        }

        private void RaycastWorldSpace(Vector2 position)
        {
            Ray ray = _cam.ScreenPointToRay(position);

            // The ray reaches 1000 units and can only hit colliders on the Marker layer.
            if (Physics.Raycast(ray, out RaycastHit hit, 1000f, _maskMarker))
            {
                LocationView locationView = hit.transform.GetComponent<LocationView>();

                if (locationView != null)
                {
                    _lookAt.Fire(locationView.Uid);
                }
            }
        }
    }
}

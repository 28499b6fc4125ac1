/*
 * Opens the injected link popup for a clicked TextMeshPro link. It parents the popup under the
 * owning description, places it at the press point, shows it with the link's ID and extends the
 * description's lifetime.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace InteractableDescription.Component
{
    public class LinkComponent : MonoBehaviour, IPointerClickHandler
    {
        [Inject]
        private Views.LinkObjectDescription _linkObject;

        [SerializeField]
        private Views.BaseDescription _description;
        [SerializeField]
        private TMP_Text _tmpText;

        public void OnPointerClick(PointerEventData eventData)
         {
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(_tmpText, Input.mousePosition, null);
            // -1 means the pointer hit no link in the text.
            if (linkIndex == -1) return;
            TMP_LinkInfo linkInfo = _tmpText.textInfo.linkInfo[linkIndex];
            _linkObject.transform.SetParent(_description.transform, false);
            _linkObject.transform.position = eventData.pressPosition;
            _linkObject.Show(linkInfo.GetLinkID(), _description);
            _description.AddLifeTime();
         }
    }
}

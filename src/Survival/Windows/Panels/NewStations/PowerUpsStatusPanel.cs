/*
 * Extends the net panel with an icon pair, video markers and an optional text pair. Initialize
 * puts the same icon in both images, toggles every video marker, sets the width of both texts,
 * then either hides both texts or fills them.
 */
using Acme.Helpers;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Windows.Panels.NewStations
{
    public class PowerUpsStatusPanel : PowerUpsNetPanel
    {
        [SerializeField] private Image _imageBefore;
        [SerializeField] private Image _imageAfter;
        [SerializeField] private Text _textBefore;
        [SerializeField] private Text _textAfter;

        [SerializeField] private Image[] _forVideo;

        public void Initialize(string icon, bool forVideo, string textBefore = "", string textAfter = "")
        {
            UISupport.SetSprite(_imageBefore, icon);
            UISupport.SetSprite(_imageAfter, icon);
            // Width is 28 with forVideo and 100 without; the resize runs inside this loop, so with
            // an empty _forVideo array both texts keep their earlier width.
            for (int i = 0; i < _forVideo.Length; i++)
            {
                _forVideo[i].gameObject.SetActive(forVideo);
                RectTransform rt = _textBefore.GetComponent<RectTransform>();
                rt.sizeDelta = forVideo ? new Vector2(28, rt.sizeDelta.y) : new Vector2(100, rt.sizeDelta.y);
                rt = _textAfter.GetComponent<RectTransform>();
                rt.sizeDelta = forVideo ? new Vector2(28, rt.sizeDelta.y) : new Vector2(100, rt.sizeDelta.y);
            }

            // An empty textBefore hides both texts and ignores textAfter; passing null throws
            // because Equals is called on it.
            if (textBefore.Equals(string.Empty))
            {
                GameObjectHelpers.Deactivate(_textBefore);
                GameObjectHelpers.Deactivate(_textAfter);
            }
            else
            {
                GameObjectHelpers.Activate(_textBefore);
                GameObjectHelpers.Activate(_textAfter);
                _textBefore.text = textBefore;
                _textAfter.text = textAfter;
            }
        }
    }
}

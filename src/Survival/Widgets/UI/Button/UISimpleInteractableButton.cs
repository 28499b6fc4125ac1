/*
 * Switches the image between the two assigned sprites. The image comes from _image, or from an
 * Image on the same object when none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    // A button that shows whether its action is ready (active sprite) or not (inactive sprite).
    public class UISimpleInteractableButton : UISimpleButton
    {
        [SerializeField] private Image _image;
        [SerializeField] private Sprite _active;
        [SerializeField] private Sprite _deactive;

        public void SetSpriteActive()
        {
            SetSprite(_active);
        }

        public void SetSpriteDeactive()
        {
            SetSprite(_deactive);
        }

        private void SetSprite(Sprite sprite)
        {
            var image = _image != null ? _image : GetComponent<Image>();
            // A missing sprite or image leaves the current sprite in place.
            if (image != null && sprite != null)
            {
                image.sprite = sprite;
            }
        }
    }
}

/*
 * Shows the state of the item bound to a HUD action slot, and each setter skips its element when
 * that element is not assigned. While a pointer is down, the button shrinks; OnPointerDown and
 * Release share the _pressed flag and the scale saved at the press.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    // An action button of the HUD: the item's icon, durability and ammo; it shows when it is held down.
    // The action itself runs on the InteractableComponent of the same object.
    public class UIControlButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private const float PressedScale = 0.9f;

        [SerializeField] private Image _icon;
        [SerializeField] private GameObject _use;
        [SerializeField] private Image _durability;
        [SerializeField] private Text _ammo;
        [SerializeField] private GameObject _blink;
        [SerializeField] private GameObject _main;

        private bool _pressed;
        /// <summary>
        /// Holds the scale from before the press, which is restored on release.
        /// </summary>
        private Vector3 _scale;

        public void SetSprite(Sprite sprite, bool use)
        {
            if (_icon != null)
            {
                _icon.sprite = sprite;
                // The icon is hidden when there is no sprite.
                _icon.enabled = sprite != null;
            }

            SetActive(_use, use);
        }

        public void SetDurability(float durability)
        {
            if (_durability != null)
            {
                _durability.fillAmount = Mathf.Clamp01(durability);
                // The fill is clamped to 0..1 and the bar is hidden at 0 or below: 1.4 fills it
                // fully, and -0.2 hides it.
                _durability.gameObject.SetActive(durability > 0f);
            }
        }

        public void SetAmmo(int amount)
        {
            if (_ammo != null)
            {
                // Zero or negative ammo leaves the text empty.
                _ammo.text = amount > 0 ? amount.ToString() : string.Empty;
            }
        }

        public void Blink(bool blink)
        {
            SetActive(_blink, blink);
        }

        public void SetButtonMain(bool main)
        {
            SetActive(_main, main);
        }

        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        public void Unlisten()
        {
            // Releasing here means a button that is unlistened while held does not stay at its
            // pressed size.
            Release();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // A second press while the button is already pressed is ignored, so the saved scale is
            // not replaced by the shrunk one, which would give 0.9 of 0.9.
            if (_pressed)
            {
                return;
            }

            _pressed = true;
            _scale = transform.localScale;
            transform.localScale = _scale * PressedScale;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Release();
        }

        private void Release()
        {
            if (!_pressed)
            {
                return;
            }

            _pressed = false;
            transform.localScale = _scale;
        }

        private static void SetActive(GameObject target, bool active)
        {
            if (target != null)
            {
                target.SetActive(active);
            }
        }
    }
}

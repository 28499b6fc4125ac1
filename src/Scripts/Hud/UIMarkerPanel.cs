/*
 * Visual part of a single HUD marker: sets icon and frame sprites and colors, moves and scales the
 * panel, shows an optional world arrow, finger and recipe timer, and shrinks the frame while
 * pressed. UIHudMarkerView creates one panel per marker, positions it in screen space on each draw
 * and calls Destroy to remove both the panel and its arrow.
 */
using DG.Tweening;
using InteractableInterface.Models;
using InteractableInterface.StandartView;
using Other;
using Other.UISupport;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Markers
{
    public class UIMarkerPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private Image _romb;
        [SerializeField] private Image _sprite;
        [SerializeField] private GameObject _arrowPrefab;
        [SerializeField] private Slider _slider;
        [SerializeField] private Text _timer;
        [SerializeField] private Image _fill;
        [SerializeField] private Image _addRomb;
        [SerializeField] private GameObject _finger;
        
        private const float PRESS_SCALE = 0.85f;
        private const float PRESS_TIME = 0.05f;
        
        private static readonly int Flash = Animator.StringToHash("Flash");

        private GameObject _arrow;

        /// <summary>
        /// Timer fill color while a recipe is running; _processDone replaces it once progress
        /// reaches exactly 1.
        /// </summary>
        private readonly Color32 _inProcess = new Color32(215, 126, 0, 255);
        private readonly Color32 _processDone = new Color32(113, 211, 22, 255);

        /// <summary>
        /// Frame height in rect units, which the view halves when computing the bounds for pinned
        /// markers.
        /// </summary>
        public float Size => _romb.rectTransform.rect.height;

        public void SetIcon(string icon)
        {
            if (string.IsNullOrEmpty(icon))
            {
                _sprite.enabled = false;
                return;
            }
            _sprite.SetSprite(icon);
            _sprite.enabled = true;
        }

        public void SetRomb(string icon)
        {
            var interactableMarker = GetComponent<InteractableComponentMarker>();
            if (interactableMarker != null)
            {
                // An empty name or "Romb" selects InteractableViewType.Round; any other frame
                // sprite selects InteractableViewType.Romb.
                interactableMarker.InteractableType = string.IsNullOrEmpty(icon) || icon == "Romb"
                    ? InteractableViewType.Round
                    : InteractableViewType.Romb;
            }

            if (string.IsNullOrEmpty(icon))
            {
                _romb.enabled = false;
                return;
            }
            if (_romb != null)
            {
                _romb.enabled = true;
                _romb.SetSprite(icon);
            }

            // Setting a frame hides the extra frame, which SetTimer shows again for bubble
            // markers.
            _addRomb.gameObject.SetActive(false);
            _sprite.enabled = true;
        }

        public void SetColor(Color iconColor, Color circleColor)
        {
            _romb.color = iconColor;
            _addRomb.color = iconColor;
        }

        public void Scale(float value)
        {
            transform.localScale = new Vector3(value,value,value);
        }
        
        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        /// <summary>
        /// The arrow is parented to the scene's WaterMove object, found by type search, so it lives
        /// in the world outside the panel; without a WaterMove no arrow is made and ShowArrow does
        /// nothing.
        /// </summary>
        public void CreateArrow(Vector3 position, float size)
        {
            var waterMove = FindObjectOfType<WaterMove>();
            if (waterMove == null)
            {
                return;
            }
            _arrow = Instantiate(_arrowPrefab, waterMove.transform);
            _arrow.transform.localScale = new Vector3(size,size,size);
            _arrow.transform.position = position;
        }

        public void ShowArrow(bool show)
        {
            if (_arrow != null)
            {
                _arrow.SetActive(show);
            }
        }

        public void SetTimer(string time, float normalTime)
        {
            _timer.text = time;
            _slider.value = normalTime;
            // Exact comparison: any progress below 1 shows the in-process color, and NormalTime
            // caps progress at 1, so finished recipes match exactly.
            _fill.color = (normalTime != 1f) ? _inProcess : _processDone;
            _addRomb.gameObject.SetActive(true);
        }

        /// <summary>
        /// The arrow is destroyed separately because it sits under WaterMove and would not go away
        /// with the panel.
        /// </summary>
        public void Destroy()
        {
            if (gameObject != null)
            {
                Destroy(gameObject);
            }

            if (_arrow != null)
            {
                Destroy(_arrow);
            }
        }

        public void DoFlash(bool cond)
        {
        }

        public void ShowFinger(bool cond)
        {
            _finger.SetActive(cond);
        }

        /// <summary>
        /// Press feedback tweens the frame's parent to 0.85 scale over 0.05 s with DOTween, and
        /// release tweens it back to 1.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            _romb.transform.parent.DOScale(PRESS_SCALE, PRESS_TIME);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _romb.transform.parent.DOScale(1f, PRESS_TIME);
        }
    }
}

/*
 * Pop-up console entry. Show places it, sets its icon, background and text, then fades it in over
 * 0.2 s, holds for 1 s, fades it out over 0.4 s and calls Hide. Hide deactivates the entry and
 * invokes the caller's onHide. An inactive entry reports IsFree so it can be reused.
 */
using System;
using DG.Tweening;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Components
{
    public class UIConsoleElementComponent : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _label;
        [SerializeField] private Image _background;
        [SerializeField] private CanvasGroup _canvas;

        private float _size;
        private Vector3 _position;
        private Action _onHide;

        public void Show(Vector3 position, string icon, string text, string background, Action onHide)
        {
            _onHide = onHide;
            transform.position = position;
            UISupport.SetSprite(_icon,icon);
            UISupport.SetSprite(_background, background);
            _label.text = text;

            var sequence = DOTween.Sequence();
            _canvas.alpha = 0f;
            gameObject.SetActive(true);
            sequence.Append(_canvas.DoAlpha(1f, 0.2f)).AppendInterval(1f).Append(_canvas.DoAlpha(0f, 0.4f))
                .AppendCallback(Hide);
            // Drawn above its sibling entries.
            transform.SetAsLastSibling();
        }

        public void Move(Vector3 position) => _position = position;

        private void Update()
        {
            // Glides toward the target set by Move at 100 units per second; Show does not change
            // that target.
            if (transform.position != _position)
            {
                transform.position =
                    Vector3.MoveTowards(transform.position, _position, 100 * Time.deltaTime);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            // onHide is the callback passed to the most recent Show.
            _onHide();
        }

        public bool IsFree => !gameObject.activeSelf;
    }
}

using System.Collections;
using InteractableDescription.Enums;
using UnityEngine;

namespace InteractableDescription.Views
{
    // A description popup. Init of a view sets _target (where the tapped object stands) and calls Active: the
    // popup shows there, on top, kept inside the screen (and kept there every frame while _moveable). The tapped
    // object's layout may then move it beside the object and calls Draw again. With a life time set, the popup
    // hides by itself after it; AddLifeTime (a tap on a link inside it) gives it more.
    public abstract class BaseDescription : MonoBehaviour
    {
        [SerializeField] private float _lifeTime;
        [SerializeField] private float _addLifeTime = 2f;

        protected Vector3 _target;
        protected bool _moveable;

        private float _hideTime;

        public abstract DescriptionType Type { get; }

        private IEnumerator Start()
        {
            yield return null;
            LateStart();
        }

        protected virtual void LateStart()
        {
        }

        private void Update()
        {
            if (_hideTime > 0f && Time.time >= _hideTime)
            {
                Hide();
                return;
            }

            if (_moveable)
            {
                Draw();
            }
        }

        protected virtual void Active()
        {
            gameObject.SetActive(true);
            SetTransform();
            transform.position = _target;
            _hideTime = _lifeTime > 0f ? Time.time + _lifeTime : 0f;
            Draw();
        }

        protected virtual void SetTransform()
        {
            transform.SetAsLastSibling();
        }

        public void Draw()
        {
            var rect = transform as RectTransform;
            if (rect == null)
            {
                return;
            }

            Vector2 half = Vector2.Scale(rect.rect.size, rect.lossyScale) / 2f;
            Vector3 position = rect.position;
            position.x = Mathf.Clamp(position.x, half.x, Mathf.Max(half.x, Screen.width - half.x));
            position.y = Mathf.Clamp(position.y, half.y, Mathf.Max(half.y, Screen.height - half.y));
            rect.position = position;
        }

        public void AddLifeTime()
        {
            if (_hideTime > 0f)
            {
                _hideTime += _addLifeTime;
            }
        }

        public virtual void Hide()
        {
            _hideTime = 0f;
            gameObject.SetActive(false);
        }
    }
}

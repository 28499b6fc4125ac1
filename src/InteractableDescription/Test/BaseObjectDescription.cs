using System;
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using UnityEngine;
using Zenject;

namespace InteractableDescription.Test
{
    // An object that can be tapped for its description. Show asks DescriptionManager for the popup of its Type;
    // the popup's manager then calls Init with the popup and its Draw, and the object places the popup beside
    // itself (Calculate/Draw of the subclasses, from the layout fields below), towards the screen centre.
    // OnHide is called when the popup hides; Dispose hides it.
    public abstract class BaseObjectDescription : MonoBehaviour
    {
        [InjectOptional] private DescriptionClick _descriptionClick;
        [InjectOptional] private DescriptionHide _descriptionHide;

        [SerializeField] protected float _gapX;
        [SerializeField] protected float _gapY;
        [SerializeField] protected float _arrowGap;
        [SerializeField] protected float _offsetX;
        [SerializeField] protected float _offsetY;

        protected RectTransform _target;
        protected RectTransform _rectTransform;
        protected Vector3 _centerVect;
        protected Action _onScaled = () => { };

        protected float _dotRL;
        protected float _dotUD;
        protected float _dotRLFull;
        protected float _dotUDFull;
        protected Vector3 _vectMin;
        protected Vector3 _vectMax;
        protected Vector3 _vector3Up;
        protected Vector3 _vector3Left;
        protected Vector3 _rightDown;
        protected Vector3 _leftUp;
        protected Vector3 _leftDown;
        protected Vector3 _currentSide;
        protected Vector3 _currentPosition;

        public abstract ObjectDescriptionType Type { get; }

        public abstract string Name { get; }

        public abstract string Icon { get; }

        public bool IsVisible { get; private set; }

        public void Init(Transform target, Action onScaled)
        {
            _target = target as RectTransform;
            _rectTransform = transform as RectTransform;
            _onScaled = onScaled ?? (() => { });
            _centerVect = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            IsVisible = true;

            if (_target == null || _rectTransform == null)
            {
                _onScaled.Invoke();
                return;
            }
            Calculate();
        }

        public void OnHide()
        {
            IsVisible = false;
        }

        public void Show()
        {
            _descriptionClick?.Fire(this);
        }

        public virtual void Dispose()
        {
            _descriptionHide?.Fire(this);
        }

        protected virtual void Calculate()
        {
            Draw();
            _onScaled.Invoke();
        }

        protected virtual void Draw()
        {
        }
    }
}

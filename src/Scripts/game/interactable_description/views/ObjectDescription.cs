/*
 * Standard description entry whose name comes from SetName or the inspector. Pressing it fires
 * DescriptionClick with this view. Calculate and Draw place the target on the top or bottom edge
 * of an enlarged box around it, sliding with the direction to the center point.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Things.Models;
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using Utils;
using Zenject;

namespace InteractableDescription.Views
{
	public class ObjectDescription : Test.BaseObjectDescription, IPointerDownHandler
	{
		#pragma warning disable CS0649

		[SerializeField] private string _name = default;

		#pragma warning restore CS0649

        [Inject] private DescriptionClick _onClick;

		private string					_icon;



		public override ObjectDescriptionType Type => ObjectDescriptionType.Standart;
		public override string Name => _name;
		public override string Icon => _icon;

		public void SetName(string name)
		{
			_name = name;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			_onClick.Fire(this);
		}

        protected override void Calculate()
        {
            // Half extents of the target rect. vectorT and vectorD are its bottom-left and
            // top-right corners, before _gapX and _gapY enlarge them.
            float gapX = _target.rect.size.x / 2, gapY = _target.rect.size.y / 2;

            Vector2 vectorT     = new Vector2(-gapX, -gapY);
            Vector2 vectorD     = new Vector2(gapX, gapY);

            // Cosine of the corner diagonal against the x axis. A rect 200 wide and 100 tall gives
            // 100/111.8 = 0.894.
            _dotUD              = Vector3.Dot(vectorD.normalized, Vector3.right);
            _dotUDFull          = _dotUD * 2;
            _vectMin            = new Vector3(vectorT.x - _gapX, vectorT.y - _gapY, 0);
            _vectMax            = new Vector3(vectorD.x + _gapX, vectorD.y + _gapY, 0);
            float fGap          = _arrowGap * 2.0f;
            _vector3Left        = new Vector3(_vectMax.x * 2.0f, 0, 0);            
            _leftUp             = new Vector3(vectorT.x - _gapX, vectorD.y + _gapY);
            _leftDown           = new Vector3(vectorT.x - _gapX, vectorT.y - _gapY);
            Draw();
            _onScaled.Invoke();
        }

        protected override void Draw()
        {
            // A zero offset normalizes to zero, which gives a factor of 0.5 on the bottom edge.
            Vector3 _center_norm    = _centerVect - this.transform.position;
            float fDot_UD           = Vector3.Dot(_center_norm.normalized, Vector3.right);

            _currentSide            = _center_norm.y > 0 ? _leftUp : _leftDown;
            
            float fFactor           = fDot_UD + _dotUD;
            // In the 200 by 100 example with zero gaps, a center straight to the right gives (1 +
            // 0.894) / 1.789 = 1.06. That makes x = -100 + 212 = 112, which the clamp pulls back
            // to 100 minus _offsetX.
            fFactor                 /= _dotUDFull;
            _currentPosition        = _currentSide + _vector3Left * fFactor;
            _currentPosition.x      = Mathf.Clamp(_currentPosition.x, _vectMin.x + _offsetX, _vectMax.x - _offsetX);
            // The point is computed in _rectTransform's local space and converted to world space.
            _target.position = _rectTransform.TransformPoint(_currentPosition);
        }
	}
}

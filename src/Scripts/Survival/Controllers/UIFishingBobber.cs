/*
 * Drives the on-screen fishing bobber prompt. A ring image (Touch) is scaled toward a button
 * image, and the catch window is open while the ring's scale is at or below the end scale, where
 * both images have the same height. Activate sizes and places the panel. FirstFishingAnimate or
 * StartAnimate run the scale tweens. LateUpdate follows the bobber and reports the catch state
 * every frame through the callbacks given to Listen. A button press reports whether the ring was
 * in the window and then deactivates the panel, and DefaultValues kills the tweens and resets
 * scale, color and pulsing.
 */
using System;
using Acme.Gui.Abstractions;
using DG.Tweening;
using Survival.Drawers;
using Survival.Signals;
using Survival.Views;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Controllers
{
    public class UIFishingBobber : AbstractPanel
    {
        [SerializeField]
        private Image _buttonSprite;
        [SerializeField]
        private Image _uiSprite;
        [SerializeField]
        private Image _image;
        [SerializeField] 
        private UISimpleButton _simpleButton;
        [SerializeField]
        private Color _defaultColor;
        [SerializeField]
        private Color _actionColor;
        [SerializeField]
        private AnimationCurve _curve;
        [SerializeField]
        private PulsingIcon _pulsing;
        [Inject]
        private Movement _movement;
        [Inject]
        private FishingDrawer _fishingDrawer;
        [Inject]
        private EventMessage _eventMessage;
    
        /// <summary>
        /// Seed passed to Unity's random generator by CalculateAction; it is incremented on every
        /// call, so each animation cycle draws a different but repeatable target.
        /// </summary>
        private int _seed;
        private bool _action;
        
        private Vector3 _defaultScale;
        private Vector3 _endScale;
        /// <summary>
        /// Random target scale for the current StartAnimate tween, with _time as that tween's
        /// duration.
        /// </summary>
        private Vector3 _scale;
    
        private float _angle;
    
        private Vector3 _playerForward;
        private Vector3 _bobberDirection;

        private float _deltaSize;
        private float _actionTime;
        private float _time;
    
        private Action<bool> _onClick;
        private Action<bool> _onCatch;

        private bool _isFishing;
        private bool _isPulse;

        private Transform Touch => _uiSprite.transform;

        private Camera _cam;

        private void Awake()
        {
            _cam = Camera.main;
        }
        
        public void Activate()
        {
            _defaultScale = new Vector3(1.0f,1.0f,1.0f);
            // Ratio of ring height to button height. For a 200-unit ring and a 100-unit button it
            // is 2, so _endScale becomes (0.5, 0.5, 0.5), the scale at which the ring is drawn
            // exactly as tall as the button.
            _deltaSize = _uiSprite.rectTransform.rect.height / _buttonSprite.rectTransform.rect.height;
            _endScale = _defaultScale / _deltaSize;
            SetPosition(_fishingDrawer.transform.position);
            _isFishing = true;
            gameObject.SetActive(true);
            _buttonSprite.gameObject.SetActive(true);
            Touch.gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            DefaultValues();
            gameObject.SetActive(false);
            _image.gameObject.SetActive(false);
            _buttonSprite.gameObject.SetActive(false);
            Touch.gameObject.SetActive(false);
        }

        public void Listen(Action<bool> onClick, Action<bool> onCatch)
        {
            _onClick = onClick;
            _onCatch = onCatch;
            _simpleButton.Listen(OnClick);
        }

        public void OnClick()
        {
            try
            {
                // The argument is true when the ring has shrunk to the end scale or below,
                // comparing vector magnitudes; the click then ends the session and clears the
                // catch state.
                _onClick?.Invoke(_endScale.magnitude >= Touch.localScale.magnitude);
                Deactivate();
                _onCatch?.Invoke(false);
            }
            catch (NullReferenceException)
            {
                // A null reference raised by a callback or component here is logged instead of
                // propagating to the button handler.
                Debug.LogError("[UIFishingBobber.OnClick] Null");
            }
        }
    
        public override void Unlisten()
        {
            _simpleButton.Unlisten();
        }

        public void StartAnimate()
        {
            if (_uiSprite == null || Touch == null)
            {
                return;
            }
            // Killing earlier tweens and delayed calls on both targets keeps only one animation
            // loop running.
            _uiSprite.DOKill();
            Touch.DOKill();
            CalculateAction();
            _action = true;
            _bobberDirection = (_fishingDrawer.transform.position - _movement.transform.position).normalized;

            Touch.DOScale(_scale, _time).OnComplete(() =>
            {
                // Each cycle reschedules itself. The pause is 2.5 s when the target is at least as
                // large as the current scale and 0.5 s otherwise; SetTarget(Touch) lets
                // Touch.DOKill cancel the pending restart.
                if (_scale.magnitude >= Touch.localScale.magnitude)
                {
                    DOVirtual.DelayedCall(2.5f, () =>
                    {
                        StartAnimate();
                    }).SetTarget(Touch);
                }
                else
                {
                    DOVirtual.DelayedCall(0.5f, () =>
                    {
                        StartAnimate();
                    }).SetTarget(Touch);
                }
            });
        }
        public void FirstFishingAnimate()
        {
            _uiSprite.DOKill();
            Touch.DOKill();
            // The ring starts at twice the end scale and shrinks to exactly the end scale over 3
            // s, so the catch window opens as the tween completes and pulsing then begins.
            Touch.transform.localScale = _endScale *2;
            _action = true;
            _bobberDirection = (_fishingDrawer.transform.position - _movement.transform.position).normalized;

            Touch.DOScale(_endScale, 3).OnComplete(() =>
            {
                _isPulse = true;
            });
        }

        /// <summary>
        /// Returns the panel to its idle state; Touch.DOKill also cancels pending StartAnimate
        /// restarts, because those delayed calls were targeted at Touch.
        /// </summary>
        private void DefaultValues()
        {
            _isPulse = false;
            _pulsing.Reset();
            _isFishing = false;
            _buttonSprite.color = _defaultColor;
            Touch.localScale = _defaultScale;
            Touch.DOKill();
            _action = false;
        }

        private void CalculateAction()
        {
            // The seed wraps before the post-increment below so that it cannot overflow.
            if (_seed == Int32.MaxValue)
            {
                _seed = 0;
            }

            // Reseeds Unity's shared generator, so the time drawn next depends only on the seed.
            UnityEngine.Random.InitState(_seed++);
            _time = UnityEngine.Random.Range(_curve.keys[0].time, _curve.keys[_curve.keys.Length - 1].time);
            // The target is the default scale divided by the ratio and the curve value. With
            // _deltaSize 2, a curve value of 0.5 gives 1.0 (outside the catch window), 1 gives 0.5
            // (exactly the end scale) and 2 gives 0.25 (inside it).
            _scale = _defaultScale / (_deltaSize * _curve.Evaluate(_time));
        }

        public void SetPosition(Vector3 worldPoint)
        {
            var screenPoint = _cam.WorldToScreenPoint(worldPoint);
            // The screen point is assigned directly to both positions, which keeps the panel and
            // the ring centred on the bobber.
            transform.position = screenPoint;
            Touch.position = screenPoint;
        }

        private void LateUpdate()
        {
            try
            {
                if (_isFishing)
                {
                    _playerForward = _movement.transform.forward;

                    // Both directions are flattened to the ground plane so only horizontal facing
                    // counts. The bobber is tracked only while it lies less than 90 degrees from
                    // the player's forward; otherwise the last position is kept. Before any
                    // animation starts the direction is zero, Vector3.Angle returns 0, and the
                    // position is updated.
                    _bobberDirection.y = 0.0f;
                    _playerForward.y = 0.0f;
                    _angle = Vector3.Angle(_bobberDirection, _playerForward);

                    if (_angle < 90.0f)
                    {
                        SetPosition(_fishingDrawer.transform.position);
                    }

                    if (_endScale.magnitude >= Touch.localScale.magnitude)
                    {
                        // The color check makes the success message and marker fire once each time
                        // the ring enters the catch window, while _onCatch is called every frame
                        // with the current state.
                        if (_buttonSprite.color != _actionColor)
                        {
                            _buttonSprite.color = _actionColor;
                            _eventMessage.Fire("FishingSucces", EventMessageType.Timer);
                            _image.gameObject.SetActive(true);
                        }
                        // _onCatch is called without a null check; if Listen was never called, the
                        // exception is caught and logged below.
                        _onCatch(true);
                    }
                    else
                    {
                        if (_buttonSprite.color != _defaultColor)
                        {
                            _buttonSprite.color = _defaultColor;
                            _image.gameObject.SetActive(false);
                        }
                        _onCatch(false);
                    }
                }

                if (_isPulse)
                {
                    // While pulsing is on, Pulse and UnPulse are both requested with 0.5 on every
                    // frame.
                    _pulsing.Pulse(0.5f);
                    _pulsing.UnPulse(0.5f);
                }
            }
            catch (NullReferenceException)
            {
                Debug.LogError("[UIFishingBobber.LateUpdate] Null");
            }
        }

        private void OnDestroy()
        {
            // Stops the pulsing icon's tweens when the panel is destroyed.
            _pulsing.Kill();
        }
    }
}

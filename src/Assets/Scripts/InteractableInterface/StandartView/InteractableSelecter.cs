/*
 * Draws a highlight frame and a pointing hand over a UI target. Select reparents the selecter
 * beside the target, sizes the circle or square frame from the target's RectTransform, sets the
 * shadow and activates the object. Activation triggers OnEnable, whose coroutine waits a frame,
 * chooses hand side and direction for the Animator, then waits another frame before raising the
 * canvas alpha. Deselect hides it and resets alpha to 0. If the selecter is already active,
 * OnEnable does not rerun, so callers cycle it off and on to restart the hand.
 */
using System.Collections;
using InteractableInterface.Models;
using UnityEngine;
using UnityEngine.UI;
 
namespace InteractableInterface.StandartView
{
    public class InteractableSelecter : MonoBehaviour
    {
        private Vector3 _current;
        /// <summary>
        /// Holds the normalized direction fed to the Animator's X and Y.
        /// </summary>
        private Vector3 _clampedVect;
        /// <summary>
        /// Set from screen size once in Start; _center keeps only its x for the left/right test.
        /// </summary>
        private Vector3 _centerVect;
        private float _center;

        private Transform _objectTransform;
        
        [SerializeField] private Animator _animator;
        [SerializeField] private GameObject _left;
        [SerializeField] private GameObject _right;
        [SerializeField] private CanvasGroup _canvas;
        [SerializeField] private GameObject _shadow;
        [SerializeField] private GameObject _forMagnify;
        [SerializeField] private GameObject _circleObject;
        [SerializeField] private GameObject _squareObject;
        [SerializeField] private GameObject _bigBlackSquare;
        [SerializeField] private GameObject[] _smallOrangeSquares;

        /// <summary>
        /// Parameter names are hashed once and shared by all instances.
        /// </summary>
        private static readonly int _xHash = Animator.StringToHash("X");
        private static readonly int _yHash = Animator.StringToHash("Y");
        private static readonly int _leftHash = Animator.StringToHash("Left");
        
        private InteractableHandForcedDirection _direction;

        /// <summary>
        /// Only Image components on direct children are toggled; deeper descendants and GameObject
        /// activity are left unchanged.
        /// </summary>
        public virtual void SetVisible(bool on)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                var image = child.GetComponent<Image>();
                if (image)
                    image.enabled = on;
            }
        }

        void Start() 
        {
            this._centerVect = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            this._center = this._centerVect.x;
        }

        public virtual void Select(Transform objectTransform, InteractableViewType type, InteractableHandForcedDirection direction, bool withShadow, bool parentUp)
        {
            // Without the magnify object Select does nothing, including activation.
            if (_forMagnify == null) 
                return;
            
            _direction = direction;
            _objectTransform = objectTransform;
            // The anchor must run before SetShadow, which reparents the shadow to the selecter's
            // new parent.
            AnchorToObject(objectTransform, parentUp);
            SetShadow(withShadow);
            
            gameObject.SetActive(true);
            // The selecter's own scale converts target size into local size.
            var actualScaleX = transform.localScale.x;

            if (type == InteractableViewType.Circle)
            {
                var size = objectTransform.GetComponent<RectTransform>().sizeDelta;
                // The target size is divided by 128 and by the scale: a 256×128 target at scale 1
                // gives (2, 1), and at scale 2 gives (1, 0.5).
                _forMagnify.transform.localScale = new Vector2(size.x / 128f / actualScaleX, size.y / 128f / actualScaleX);
            }
            else
            {
                _forMagnify.transform.localScale = new Vector2(1f, 1f);
                var size = objectTransform.GetComponent<RectTransform>().sizeDelta;
                // Adds 3 units of padding per axis; the black square is 1.375 times that. A
                // 100×100 target at scale 1 gives orange squares of 103 and a black square of
                // 141.625.
                size.x += 3f;
                size.y += 3f;
                RectTransform rect;
                for (int i = 0; i < _smallOrangeSquares.Length; i++)
                {
                    rect = _smallOrangeSquares[i].GetComponent<RectTransform>();
                    rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x / actualScaleX);
                    rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y / actualScaleX);
                }

                rect = _bigBlackSquare.GetComponent<RectTransform>();
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x / actualScaleX * 1.375f);
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y / actualScaleX * 1.375f);
            }
            
            // Only one frame shows; any other view type hides both.
            _circleObject.SetActive(type == InteractableViewType.Circle);
            _squareObject.SetActive(type == InteractableViewType.Square);
        }
        
        private void SetShadow(bool withShadow)
        {
            _shadow.SetActive(withShadow);
            if (!withShadow) 
                return;

            _shadow.transform.parent = transform.parent;
            // The target's localPosition is applied in the coordinate space of the selecter's
            // parent.
            _shadow.transform.localPosition = _objectTransform.transform.localPosition;
        }

        public void Deselect()
        {
            // Unity's overloaded equality makes this true for a destroyed component, so Deselect
            // is then a no-op.
            if (this == null || this.gameObject == null)
                return;

            gameObject.SetActive(false);
            // Alpha 0 keeps the next activation invisible until the coroutine has placed the hand.
            _canvas.alpha = 0f;
        }

        private void AnchorToObject(Transform objectTransform, bool parentUp)
        {
            // With parentUp the selecter goes to the grandparent; last sibling draws it above its
            // siblings.
            transform.parent = parentUp ? objectTransform.parent.parent : objectTransform.parent;
            transform.SetAsLastSibling();
            transform.position = objectTransform.position;
        }

        private IEnumerator CalculateCursorPoint()
        {
            yield return 0;

            // If the target was cleared during the wait, the coroutine stops and the canvas stays
            // at alpha 0.
            if (_objectTransform == null)
                yield break;

            HandAnimationStart();
            
            yield return 0;

            // Alpha rises one frame after the Animator parameters are set.
            _canvas.alpha = 1f;
        }

        /// <summary>
        /// With no forced direction the hand side comes from the target's x against screen center.
        /// For center 540 and target x 900, the left hand shows and X/Y become the normalized
        /// vector from the target toward center. At y 960 on a 1080×1920 screen that is (-1, 0).
        /// </summary>
        protected virtual void HandAnimationStart()
        {
            switch (_direction)
            {
                case InteractableHandForcedDirection.None:
                {
                    var screenLeftOrRight = ScreenLeftOrRight(_objectTransform.position);
                    if (screenLeftOrRight)
                    {
                        _left.SetActive(true);
                        _right.SetActive(false);
                    }
                    else
                    {
                        _left.SetActive(false);
                        _right.SetActive(true);
                    }

                    _animator.SetBool(_leftHash, screenLeftOrRight);
                    // The target's world position is subtracted from a screen-pixel center.
                    _clampedVect = (_centerVect - _objectTransform.position).normalized;
                    _animator.SetFloat(_xHash, _clampedVect.x);
                    _animator.SetFloat(_yHash, _clampedVect.y);
                    break;
                }
                default:
                    SetForcedDirection();
                    break;
            }
        }

        /// <summary>
        /// Left and Right fix the side. Up, Down and FromParentCenter pick the left hand when the
        /// selecter's local x exceeds half the parent width. FromParentCenter aims from that point
        /// toward half the parent size: parent 1000×500 with local position (800, 250) gives left
        /// and (-1, 0).
        /// </summary>
        private void SetForcedDirection()
        {
            var left = false;

            var parentRect = transform.parent.GetComponent<RectTransform>();
            var xCenter = parentRect.sizeDelta.x / 2;
            
            switch (_direction)
            {
                case InteractableHandForcedDirection.Left:
                    left = true;
                    break;
                case InteractableHandForcedDirection.Right:
                    left = false;
                    break;
                case InteractableHandForcedDirection.Up:
                case InteractableHandForcedDirection.Down:
                case InteractableHandForcedDirection.FromParentCenter:
                    var xParent = transform.localPosition.x;
                    left =  xParent > xCenter;
                    break;
            }

            if (left)
            {
                _left.SetActive(true);
                _right.SetActive(false);
            }
            else
            {
                _left.SetActive(false);
                _right.SetActive(true);
            }

            _animator.SetBool(_leftHash, left);

            switch (_direction)
            {
                case InteractableHandForcedDirection.Left:
                    _clampedVect = Vector3.left;
                    break;
                case InteractableHandForcedDirection.Right:
                    _clampedVect = Vector3.right;
                    break;
                case InteractableHandForcedDirection.Down:
                    _clampedVect = Vector3.down;
                    break;
                case InteractableHandForcedDirection.Up:
                    _clampedVect = Vector3.up;
                    break;
                case InteractableHandForcedDirection.FromParentCenter:
                    _clampedVect = (new Vector3(parentRect.sizeDelta.x / 2, parentRect.sizeDelta.y / 2, 0) - transform.localPosition).normalized;
                    break;
            }

            _animator.SetFloat(_xHash, _clampedVect.x);
            // Y is negated here but not in the unforced branch.
            _animator.SetFloat(_yHash, -_clampedVect.y);
        }

        private bool ScreenLeftOrRight(Vector3 point)
        {
            // True for points right of screen center, which the caller answers with the left hand.
            return _center < point.x;
        }

        private void OnEnable()
        {
            // Enables before any Select have no target and skip the hand setup.
            if(_objectTransform == null)
                return;
            
            transform.SetAsLastSibling();
            StartCoroutine(CalculateCursorPoint());
        }

        private void FixedUpdate()
        {
            if (_objectTransform == null)
                return;

            // The selecter follows a moving target on physics steps, not every rendered frame.
            if (transform.position != _objectTransform.position)
                transform.position = _objectTransform.position;
        }
    }
}

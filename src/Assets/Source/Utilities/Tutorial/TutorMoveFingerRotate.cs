/*
 * Moves a tutorial finger and a stick image together in a circle around their start positions
 * until the linked UIStick raises OnTouch; after that the finger follows the stick's world
 * position every frame.
 */
using Acme.Joys;
using UnityEngine;

public class TutorMoveFingerRotate : MonoBehaviour
{
    #region COMPONENTS
    private float _degree;
    private float _radius = 80;
    [SerializeField] private float _speed;

    [SerializeField] private UIStick _uiStick;
    [SerializeField] private Transform _stick;
    /// <summary>
    /// The finger is drawn 45 units below the path the stick follows, so the two circles have the
    /// same size but different centres.
    /// </summary>
    private Vector3 _localFigerDown = new Vector3(0, -45, 0);
    private Vector3 _localCenterFinger;
    private Vector3 _localCenterStick;
    private Vector3 _vectTemp;
    private bool _move;
    #endregion
    void Start()
    {
        _localCenterFinger = transform.localPosition;
        _localCenterStick = _stick.localPosition;
        _degree = 0;
    }
    
   void Update()
   {
       if (_move)
       {
           // _degree goes to Mathf.Cos and Mathf.Sin, which take radians. At 0 the offset is (80,
           // 0), so the finger sits at its centre plus (80, -45). Because the value falls each
           // frame, the angle decreases and the points move clockwise.
           _vectTemp.x = Mathf.Cos(_degree);
           _vectTemp.y = Mathf.Sin(_degree);
           transform.localPosition = _localCenterFinger + _localFigerDown + _vectTemp * _radius;
           _stick.localPosition = _localCenterStick + _vectTemp * _radius;
           _degree -= _speed * Time.deltaTime;
       }
       else
       {
           transform.position = _stick.position;
       }
   }

   void OnTouch()
   {
       _move = false;
   }

   void OnEnable()
   {
       // Each enable restarts the circling, even if a touch stopped it earlier.
       _move = true;
       _uiStick.OnTouch += OnTouch;
   }
   void OnDisable()
   {
       _uiStick.OnTouch -= OnTouch;
   }
}

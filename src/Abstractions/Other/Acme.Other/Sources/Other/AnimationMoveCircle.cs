/*
 * Moves the object around a circle in the XY plane, centred on its starting position, with _radius
 * as radius and _speed as angular speed in radians per second.
 */
using UnityEngine;

namespace Other
{
    public class AnimationMoveCircle : MonoBehaviour
    {
        [SerializeField] private float _speed;
        [SerializeField] private float _radius;

        private Vector3 _temp;
        private Vector3 _position;
        private void Start()
        {
            _position = transform.position;
        }

        private void Update()
        {
            // At Time.time 0 the offset is (0, -radius), so the circle starts at its bottom point.
            _temp.x = -Mathf.Sin(Time.time * _speed) * _radius;
            _temp.y = -Mathf.Cos(Time.time * _speed) * _radius;
            transform.position = _position + _temp;
        }
    }
}

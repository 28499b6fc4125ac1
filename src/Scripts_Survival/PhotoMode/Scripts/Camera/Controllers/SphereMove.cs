/*
 * Turns joystick axis input into orbit changes on a shared CameraData. Sideways spins the yaw,
 * UpDown tilts within 2 to 90 degrees, and the Pitch axis sets the shoulder distance between -1
 * and -30. Feedback is wired in the constructor, so values act as soon as the axes are set. After
 * a zoom or a tilt, CorrectAngle raises the tilt when the camera is close.
 */
using UnityEngine;


namespace Survival.PhotoMode.Camera.Controllers
{
    public class SphereMove
    {
        private const int MAX_RADIUS = 30;
        
        private Joystick _joystick;
        private CameraData _data;

        public SphereMove(Joystick joystick, CameraData data)
        {
            _joystick = joystick;
            _data = data;
            
            Initialize();
        }
        
        private void Initialize()
        {
            _joystick.Sideways.SetFeedback(Sideways);
            _joystick.UpDown.SetFeedback(UpDown);
            _joystick.Pitch.SetFeedback(Pitch);
        }

        private void Pitch(float x)
        {
            // Clamped to [-30, -1], e.g. -3 + 5 = 2 becomes -1, and -28 - 4 = -32 becomes -30.
            var shift = _data.Shoulder + x;
            if (shift > -1)
                shift = -1;
            
            if (shift < -MAX_RADIUS)
                shift = -MAX_RADIUS;

            _data.Shoulder = shift;
            CorrectAngle(shift);
        }

        private void UpDown(float x)
        {
            var ang = _data.Rotation.eulerAngles;
            // e.g. 88 + 5 = 93 clamps to 90, and 3 - 4 = -1 clamps to 2.
            var angle = ang.x + x;

            if (angle < 2f)
                angle = 2f;
            
            if (angle > 90f)
                angle = 90f;
            
            _data.Rotation.eulerAngles = new Vector3(angle, ang.y, ang.z);
            // Rechecked here because lowering the tilt can break the close-range minimum.
            CorrectAngle(_data.Shoulder);
        }

        private void Sideways(float y)
        {
            var angle = _data.Rotation.eulerAngles;
            // Input is subtracted, so positive values turn the yaw in the negative direction.
            _data.Rotation.eulerAngles = new Vector3(angle.x, angle.y - y, angle.z);
        }

        private void CorrectAngle(float shoulder)
        {
            var angle = _data.Rotation.eulerAngles;
            // The minimum tilt falls as the camera moves away: shoulder -1 gives 14 degrees, -4
            // gives 5; from -5 outward no correction applies.
            var min = shoulder * 3 + 17;

            if (shoulder <= -1 && shoulder > -5 && angle.x < min)
            {
                _data.Rotation.eulerAngles = new Vector3(min, angle.y, angle.z);
            }
        }
    }
}

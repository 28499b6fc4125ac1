/*
 * Holds six input axes, created at construction, which views write into and controllers subscribe
 * to. An axis reacts to values only after someone gives it feedback.
 */
namespace Survival.PhotoMode.Camera.Controllers
{
    public class Joystick
    {
        public AxisActive Straight = new AxisActive();
        public AxisActive Sideways = new AxisActive();
        public AxisActive UpDown = new AxisActive();
        public AxisActive Pitch = new AxisActive();
        public AxisActive Yaw = new AxisActive();
        public AxisActive Roll = new AxisActive();
    }
}

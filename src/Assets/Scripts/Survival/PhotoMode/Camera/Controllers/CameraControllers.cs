/*
 * Single member, Sphere, which is therefore also the zero default.
 */
namespace Survival.PhotoMode.Camera.Controllers
{
    public enum CameraControllers
    {
        Sphere
    }
}

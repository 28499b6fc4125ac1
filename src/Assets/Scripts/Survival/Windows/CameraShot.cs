/*
 * Two camera shots; Far holds zero and is the default.
 */
namespace Survival.Windows
{
    public enum CameraShot
    {
        Far,
        Close
    }
}

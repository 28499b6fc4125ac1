/*
 * Extends IActivityOld with a use check, a float-returning Press, Release and NotActual.
 */
namespace Survival
{
    public interface IActivityLerp : IActivityOld
    {
        bool IsUse();
        float Press();
        void Release();
        void NotActual();
    }
}

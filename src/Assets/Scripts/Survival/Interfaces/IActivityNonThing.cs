/*
 * Extends IActivity with an icon, a priority, a bool Check and Step.
 */
namespace Survival.Interfaces
{
    public interface IActivityNonThing : IActivity
    {
        string Icon { get; }
        int Priority { get; }

        bool Check();
        void Step();
    }
}

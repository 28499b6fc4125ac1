/*
 * Activity contract with a ThingUse type, an icon, a priority, Act and a bool Check.
 */
using Things.Enums;

namespace Survival
{
    public interface IActivityOld
    {
        ThingUse Type { get; }
        string Icon { get; }
        int Priority { get; }

        void Act();
        bool Check();
    }
}

/*
 * ThingUse-typed activity; Act's Item argument defaults to null, beside IsUse and Disable.
 */
using Things.Enums;
using Things.Models;

namespace Survival.Interfaces
{
    public interface IActivity
    {
        ThingUse Type { get; }

        void Act(Item item = null);
        bool IsUse();
        void Disable();
    }
}

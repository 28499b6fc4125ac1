/*
 * Extends IVisit with a read-only Open flag and an Unlock call.
 */
namespace Survival.GlobalMap.Data.Interfaces
{
    public interface IPlace : IVisit
    {
        bool Open { get; }

        void Unlock();
    }
}

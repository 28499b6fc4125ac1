/*
 * Single Visit call returning a bool; IPlace extends it.
 */
namespace Survival.GlobalMap.Data.Interfaces
{
    public interface IVisit
    {
        bool Visit();
    }
}

/*
 * Read-only item entry with a uid, a count and a special flag; no setters declared.
 */
namespace Survival
{
    public interface IItemEntry
    {
        string Uid { get; }
        int Count { get; }
        bool Special { get; }
    }
}

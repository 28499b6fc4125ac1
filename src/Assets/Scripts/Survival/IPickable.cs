/*
 * Pickable source with a uid, a special flag and an enumeration of IItemEntry values.
 */
using System.Collections.Generic;

namespace Survival
{
    public interface IPickable
    {
        string Uid { get; }
        bool Special { get; }

        IEnumerable<IItemEntry> GetEntries();
    }
}

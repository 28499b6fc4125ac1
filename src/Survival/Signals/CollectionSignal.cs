using Things.Models;
using Zenject;

namespace Survival.Signals
{
    /// <summary>
    /// Сбор сущности в хранилище
    /// </summary>
    public class CollectItems : Signal<string, Item, int, CollectItems> { }
}

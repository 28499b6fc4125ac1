using Zenject;

namespace Survival.Signals
{
    /// <summary>
    /// Посылается, когда предмет создан
    /// </summary>
    public class ItemCrafted : Signal<ItemCrafted> { }
}

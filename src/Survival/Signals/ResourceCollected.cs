using Zenject;

namespace Survival.Signals
{
    /// <summary>
    /// Посылается, когда ресурс собран
    /// </summary>
    public class ResourceCollected : Signal<int, ResourceCollected> { }
}

using Survival.Components;
namespace Survival.Signals
{
    using Zenject;

    /// <summary>
    /// Посылается при открытии Станции
    /// </summary>
    public class OpenStation : Signal<UIStationComponent, OpenStation>
    {

    }
}

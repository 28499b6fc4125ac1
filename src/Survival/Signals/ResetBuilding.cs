using Zenject;

namespace Survival.Signals
{
    /// <summary>
    /// Посылается, чтобы сбросить изменения польлзовательского интерфейса<br/>
    /// в случае отмены постройки
    /// </summary>
    public class ResetBuilding : Signal<ResetBuilding> { }
}

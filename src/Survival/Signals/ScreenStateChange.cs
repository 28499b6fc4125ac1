using Survival.Windows;
using Zenject;

namespace Survival.Signals
{
    /// <summary>
    /// Изменение состояния окна, (открыто/закрыто)
    /// </summary>
    public class ScreenStateChange : Signal<ScreenState, ScreenStateChange> { }
}

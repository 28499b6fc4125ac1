using Survival.Views.PrimitiveView.Models;
using Zenject;

namespace Survival.Signals
{
    /// <summary>
    /// Добавление сообщения на экран
    /// </summary>
    public class ScreenMessage : Signal<ItemAdd, ScreenMessage> { }
}

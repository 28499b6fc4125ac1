using Zenject;

namespace Survival.Signals
{
    /// <summary>
    /// ѕередаЄт сообщение
    /// </summary>
    public class AddMessage : Signal<string, string, AddMessage> { }
}

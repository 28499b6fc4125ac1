using Zenject;

namespace Survival.Signals
{
    /// <summary>
    /// Открытие контейнера с дропом
    /// </summary>
    public class OpenDropContainer : Signal<int, OpenDropContainer>
    {
    }
}

namespace Survival.Signals
{
    using Zenject;

    /// <summary>
    /// Посылается, когда игрок начинает или заканчивает плавать
    /// </summary>
    public class Swimming : Signal<bool, Swimming> {}
}

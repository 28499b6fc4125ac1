namespace Survival.Signals
{
    using Zenject;

    /// <summary>
    /// добавить в инвентарь вещь вошедшую в обязательный список вещей рейсов
    /// </summary>
    public class AddSpecialItem : Signal<string, AddSpecialItem> { }

    /// <summary>
    /// убрать из инвентаря вещь вошедшую в обязательный список вещей фейсов
    /// </summary>
    public class RemoveSpecialItem : Signal<string, RemoveSpecialItem> { }

}

using Survival.Models;
namespace Survival.Signals
{
    using Zenject;

    /// <summary>
    /// Рецепт, выбран игроком
    /// </summary>
    public class StationRecipeSelect : Signal<StationRecipe, StationRecipeSelect> { }

    /// <summary>
    /// Очистить таймер
    /// </summary> 
    public class StationRecipeReset : Signal<StationRecipeReset> { }
}

namespace Survival.Signals
{
    using Things.Models;
    using Zenject;

    /// <summary>
    /// Рецепт, выбран игроком
    /// </summary>
    public class RecipeSelect : Signal<Recipe, RecipeSelect> { }

    /// <summary>
    /// Изучение рецепта в процессе
    /// </summary>    
    public class RecipeStudyInProgress : Signal<bool, RecipeStudyInProgress> { }
}

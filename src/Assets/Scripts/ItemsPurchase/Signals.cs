/*
 * Declares the two Zenject signals that carry purchase requests: one with ingredients, one with
 * hunger and thirst thresholds.
 */
using Zenject;
namespace ItemsPurchase
{
    public class Signals
    {
        public class TryRemoveItems : Signal<ItemsPurchaseManager.IngredientData, TryRemoveItems> { }
        public class TryRemoveStatus : Signal<ItemsPurchaseManager.StatusData, TryRemoveStatus> { }
    }
}

/*
 * Shows a station recipe as one input slot and one output slot, and forwards the back and cook
 * buttons to the caller's callbacks.
 */
using Survival.Models;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;

namespace Survival.Widgets
{
    public class UIBonfireResultDisplay : MonoBehaviour
    {
        [SerializeField] private UIBonfireResultSlot _input;
        [SerializeField] private UIBonfireResultSlot _output;

        [SerializeField] private UISimpleButton _back;
        [SerializeField] private UISimpleButton _cook;

        public void Listen(System.Action onBack, System.Action onCook)
        {
            _back.Listen(onBack);
            _cook.Listen(onCook);
        }

        public void Unlisten()
        {
            _back.Unlisten();
            _cook.Unlisten();
        }

        public void SetRecipe(StationRecipe recipe)
        {
            // Only the first consumed and first produced entries are shown. Each list needs at
            // least one entry, or indexing throws.
            _input.Set(recipe.Consume[0].Item, recipe.Consume[0].Amount);
            _output.Set(recipe.Result[0].Item, recipe.Result[0].Amount);
        }
    }
}

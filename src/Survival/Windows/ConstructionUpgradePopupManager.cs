/*
 * Popup for upgrading a construction that shows the current and next icons, the localized
 * construction name and, for each ingredient, the amount required next to the amount the player
 * holds in the stack container. Open must run before the upgrade button is used, because OnUpgrade
 * reads the stored Data. Pressing upgrade fires TryRemoveItems with the ingredients and a
 * callback. The caller's OnEnough action runs and the popup goes back only when that callback is
 * invoked. Cancel just fires OnBack.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers.Controllers;
using Things.Models;
using Zenject;

namespace Survival.Windows
{
    public class ConstructionUpgradePopupManager : AbstractWindowManager, IOpen<ConstructionUpgradePopupManager.Data>,IPopUp
    {
        private readonly Survival.Views.UIView.UIConstructionUpgradePopup _view;
        private readonly OnBack _onBack;
        private readonly ItemsPurchase.Signals.TryRemoveItems _removeItems;
        private readonly StackContainer _container;
        private readonly LocalizationManager _localization;
        private Data _data;

        public ConstructionUpgradePopupManager(Survival.Views.UIView.UIConstructionUpgradePopup view,
            ItemsPurchase.Signals.TryRemoveItems removeItems,
            StackContainer container,
            LocalizationManager localization,
            OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _removeItems = removeItems;
            _container = container;
            _localization = localization;
        }

        public override void Listen()
        {
            _view.Listen(OnUpgrade, OnCancel);
        }

        public void Open(Data data)
        {
            _data = data;
            // These three lists stay index-aligned, so entry i of each describes the same
            // ingredient; an ingredient needing 5 wood with 3 held gives items[i] = wood,
            // amounts[i] = 5, counts[i] = 3.
            var items = new List<Item>();
            var amounts = new List<int>();
            var counts = new List<int>();
            foreach (var ingredient in data.Ingredients)
            {
                items.Add(ingredient.Item);
                amounts.Add(ingredient.Amount);
                counts.Add(_container.Count(ingredient.Thing));
            }

            string name = _localization.Get(data.Construction, "Name");
            _view.Show(_data.CurrentIcon,_data.NextIcon, items, amounts, counts, name);
        }

        private void OnUpgrade()
        {
            ItemsPurchase.ItemsPurchaseManager.IngredientData ingredient =
                new ItemsPurchase.ItemsPurchaseManager.IngredientData
                {
                    Ingredients = _data.Ingredients,
                    OnEnough = OnEnough,
                    Placement = "Construction.Upgrade",
                };
            // Removal is left to the signal's handler; this window does nothing more unless that
            // handler invokes OnEnough.
            _removeItems.Fire(ingredient);
        }

        private void OnCancel()
        {
            _onBack.Fire();
        }

        private void OnEnough()
        {
            // The caller's action runs first, then the popup closes.
            _data.OnEnough();
            _onBack.Fire();
        }

        /// <summary>
        /// Data supplied to Open; OnEnough is invoked after the ingredients have been accepted.
        /// </summary>
        public class Data
        {
            public Action OnEnough;
            public string CurrentIcon;
            public string NextIcon;
            public string Construction;
            public Ingredient[] Ingredients;
        }
    }
}

/*
 * Root crafting window that attaches the "Recipes" and "CraftInfo" panels from the injected
 * ICrafting list to the view each time it starts listening, and stops them on Unlisten. Open only
 * passes a recipe id to the recipes panel to focus on. Closing rounds the seconds since the last
 * Listen through TimeManager, fires an exit statistic and goes back.
 */
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Helpers;
using Survival.Interfaces;
using Survival.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Localization.Controllers;
using Statistics.Signals;
using Survival.Windows.Panels;
using UnityEngine;

namespace Survival.Windows
{
    public class CraftingManager : AbstractWindowManager, IOpen<string>, IRootWindow
    {
        private readonly UICraftingView _view;
        private readonly OnBack _onBack;
        private readonly List<ICrafting> _panels;
        private readonly AnalyticsManager _analitics;
        private readonly ICrafting _recipes;
        private readonly ICrafting _info;
        private readonly StatisticsInc _statisticsInc;
        private readonly InterstitialController _interstitialController;
        private readonly HealthManager _healthManager;
        private DateTime _openTime;

        public CraftingManager(UICraftingView view, OnBack onBack, List<ICrafting> panels, AnalyticsManager analitics,
            StatisticsInc statisticsInc,
            InterstitialController interstitialController, HealthManager healthManager) : base(view)
        {
            _panels = panels;
            _analitics = analitics;
            // Both lookups use Single, so construction fails unless exactly one panel carries each
            // uid.
            _recipes = Find("Recipes");
            _info = Find("CraftInfo");
            _view = view;
            _onBack = onBack;
            _statisticsInc = statisticsInc;
            _interstitialController = interstitialController;
            _healthManager = healthManager;
            
            Debug.Log("Survival.Windows----CraftingManager=========>   " + _view.name);
        }

        public override void Listen()
        {
            Debug.Log("Survival.Windows----CraftingManager=========>   " + _view.name);
            _view.AttachRecipes(_recipes);
            _view.AttachInfo(_info);
            _view.Listen(Close);
            _info.Listen();
            _recipes.Listen();
            // Start time read by Close.
            _openTime = DateTime.Now;
            _view.AttachTop(_healthManager);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _recipes.Unlisten();
            _info.Unlisten();
        }

        private void Close()
        {

            // Elapsed seconds between the latest Listen and this close, for example 90.4 after a
            // minute and a half; the result is not used here.
            Other.TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);
            _statisticsInc.Fire("interface.craft.exit");
            _onBack.Fire();
        }

        private ICrafting Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }

        /// <summary>
        /// The cast throws InvalidCastException if the "Recipes" panel is not a RecipesManager.
        /// </summary>
        public void Open(string value)
        {
            ((RecipesManager)_recipes).FocusOnRecipie(value);
        }
    }
}

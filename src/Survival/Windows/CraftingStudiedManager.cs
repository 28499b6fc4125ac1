/*
 * Root window for studied crafting recipes, built from the "CraftRecipesStudied" and
 * "CraftStudiedInfo" panels. Unlike CraftingManager, it attaches these panels to the view once, in
 * the constructor. Open stores which tab and recipe to show and calls a Java method on the current
 * Android activity. Listen then wires the panels and asks the recipes panel to focus on the stored
 * value, passing the info panel along. Closing fires an exit statistic, resets any pending replace
 * through ReplaceSignals, and goes back.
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
using Construct.Replace.Signals;
using Statistics.Signals;
using Survival.Windows.Panels;
using UnityEngine;

namespace Survival.Windows
{
    public class CraftingStudiedManager : AbstractWindowManager, IOpen<CraftingStudiedManager.CraftOpenValue>, IRootWindow
    {
        private readonly UICraftingView _view;
        private readonly OnBack _onBack;
        private readonly List<ICrafting> _panels;
        private readonly ICrafting _recipes;
        private readonly ICrafting _info;
        private readonly StatisticsInc _statisticsInc;
        private readonly HealthManager _healthManager;
        private readonly ReplaceSignals _replaceSignals;
        /// <summary>
        /// Set by Open and read by the next Listen; it is null if Listen runs before any Open.
        /// </summary>
        private CraftOpenValue _openUid;

        public CraftingStudiedManager(UICraftingView view, OnBack onBack, List<ICrafting> panels,
            StatisticsInc statisticsInc, ReplaceSignals replaceSignals, HealthManager healthManager) : base(view)
        {
            _view = view;
            _panels = panels;
            _view = view;
            _onBack = onBack;
            _statisticsInc = statisticsInc;
            _healthManager = healthManager;
            _replaceSignals = replaceSignals;
            
            _recipes = Find("CraftRecipesStudied");
            _info = Find("CraftStudiedInfo");
            // Attached once here, so the same panels stay in the view across openings.
            _view.AttachRecipes(_recipes);
            _view.AttachInfo(_info);
            
            Debug.Log("Survival.Windows----CraftingStudiedManager=========>   " + _view.name);
        }

        /// <summary>
        /// The panels start listening before the recipes panel is told to focus on the stored
        /// value; the casts require the panels to be CraftRecipesStudiedManager and
        /// CraftStudiedInfoManager.
        /// </summary>
        public override void Listen()
        {
            _view.Listen(Close);
            _info.Listen();
            _recipes.Listen();
            _view.AttachTop(_healthManager);
            ((CraftRecipesStudiedManager)_recipes).FocusOnRecipie(_openUid,(CraftStudiedInfoManager)_info);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _recipes.Unlisten();
            _info.Unlisten();
        }

        public void Open(CraftOpenValue value)
        {
            
            Debug.Log("Survival.Windows----CraftingStudiedManager=========>   " + _view.name);
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // Calls the activity's Java method named newChap with the argument 0.
            jo.Call<string>("newChap", 0);
            _openUid = value;
        }

        private void Close()
        {
            _statisticsInc.Fire("interface.craftstudied.exit");
            _replaceSignals.ResetReplace.Fire();
            _onBack.Fire();
        }

        private ICrafting Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }

        /// <summary>
        /// Open's argument; TabSwitch is empty when the single-argument constructor is used, and
        /// Recipe names the recipe to focus on.
        /// </summary>
        public class CraftOpenValue
        {
            public string TabSwitch;
            public string Recipe;

            public CraftOpenValue(string recipe)
            {
                TabSwitch = string.Empty;
                Recipe = recipe;
            }
            
            public CraftOpenValue(string tabSwitch, string recipe)
            {
                TabSwitch = tabSwitch;
                Recipe = recipe;
            }
        }
    }
}

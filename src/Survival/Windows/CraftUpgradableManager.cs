/*
 * Root window for crafting at an upgradable station, pairing one shared recipes panel with an info
 * panel chosen per station from the injected ICrafting list. Open swaps in the info panel for the
 * given station uid, passes the current station and the recipe to flash to the recipes panel, and
 * stores the recipe to select. Listen needs Open to have run first, so that the info panel is set;
 * it then wires the view and selects that recipe. The recipe to flash comes from quest step
 * starts: it is set only for a BuildInStation step while training is not stopped, and cleared in
 * every other case.
 */
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DefaultNamespace.Survival;
using DefaultNamespace.Survival.StopTraining;
using Construct.Replace.Signals;
using Quests;
using Quests.Signals;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Interfaces;
using Survival.Views;
using Survival.Windows.Panels;
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Localization.Controllers;
using DropContainers;
using UnityEngine;

namespace Survival.Windows
{
    public class CraftUpgradableManager : AbstractWindowManager, IRootWindow, IOpen<CraftUpgradableManager.Data>
    {
        private readonly UICraftUpgradableView _view;
        private readonly OnBack _onBack;
        /// <summary>
        /// Panels are looked up by Uid through Find; Single throws if no panel, or more than one,
        /// has the uid.
        /// </summary>
        private readonly List<ICrafting> _panels;
        private readonly AnalyticsManager _analitics;
        private readonly ICrafting _recipes;
        private readonly StatisticsInc _statisticsInc;
        private readonly InterstitialController _interstitialController;
        private readonly HealthManager _healthManager;
        private readonly QuestSignals _questStart;
        private readonly QuestsDatabase _quests;
        private readonly StopTrainingManager _stopTrainingManager;
        private readonly StationManager _stationManager;
        private DateTime _openTime;
        private ICrafting _info;
        private string _flashingRecept;
        private string _recept;

        public CraftUpgradableManager(UICraftUpgradableView view, OnBack onBack, List<ICrafting> panels, AnalyticsManager analitics,
            StatisticsInc statisticsInc,
            InterstitialController interstitialController, StationManager stationManager, HealthManager healthManager,
            QuestSignals questStart, QuestsDatabase quests, StopTrainingManager stopTrainingManager) : base(view)
        {
            _panels = panels;
            _analitics = analitics;
            _recipes = Find("RecipesUpgradable");
            _view = view;
            _onBack = onBack;
            _statisticsInc = statisticsInc;
            _interstitialController = interstitialController;
            _healthManager = healthManager;
            _questStart = questStart;
            _quests = quests;
            _stopTrainingManager = stopTrainingManager;
            _stationManager = stationManager;
                    
            _questStart.QuestStepStart.Listen(OnQuestStart);
            
            Debug.Log("Survival.Windows----CraftUpgradableManager=========>   " + _view.name);
        }

        public override void Listen()
        {
            _view.AttachTop(_healthManager);
            _view.Listen(Close);
            _info.Listen();
            _recipes.Listen();
            _openTime = DateTime.Now;
            ((RecipesUpgradableManager)_recipes).SelectRecept(_recept);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _recipes.Unlisten();
            _info.Unlisten();
            // Reset so that a later Listen without a fresh Open selects an empty recipe instead of
            // the previous one.
            _recept = string.Empty;
        }

        private void Close()
        {
            _statisticsInc.Fire("interface.craftupgradable.exit");
            _onBack.Fire();
        }

        private ICrafting Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }

        /// <summary>
        /// Each quest step start recomputes _flashingRecept, and every early exit clears it; the
        /// value reaches the recipes panel only in Open, so it takes effect at the next opening.
        /// </summary>
        private void OnQuestStart(string questName, int step)
        {
            if (_stopTrainingManager.IsStop)
            {
                _flashingRecept = string.Empty;
                return;
            }
            
            Quest quest = _quests.Get(questName);
            
            if(quest == null || step >= quest.QuestTypes.Count)
            {
                _flashingRecept = string.Empty;
                return;
            }
            
            if (quest.QuestTypes[step].Type != Quest.Type.BuildInStation)
            {
                _flashingRecept = string.Empty;
                return;
            }
            
            // The parameter is comma-separated and its second field is taken as the recipe;
            // "Workbench,Axe" gives "Axe", while a single field such as "Workbench" has length 1
            // and clears the flash.
            string[] splittedParam = quest.QuestTypes[step].Parameter.Split(',');

            if (splittedParam.Length < 2)
            {
                _flashingRecept = string.Empty;
                return;
            }
            
            _flashingRecept = splittedParam[1];
        }

        public void Open(Data data)
        {
            Debug.Log("Survival.Windows----CraftUpgradableManager=========>   " + _view.name);
            // Through Unity's Android bridge, gets the current activity and calls its Java method
            // named CraftUpgradChap with the argument 0.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call<string>("CraftUpgradChap", 0);
            // Detach the previous station's info panel before replacing it; it is null on the
            // first opening.
            if (_info != null)
            {
                _info.Detach();
            }

            _info = Find(data.StationUid);

                ((RecipesUpgradableManager)_recipes).SetStation(_stationManager.Current, _flashingRecept);
            // Stored here and applied in Listen.
            _recept = data.Recept;
            _view.AttachRecipes(_recipes);
            _view.AttachInfo(_info);
        }

        public class Data
        {
            public string StationUid;
            public string Recept;
        }
    }
}

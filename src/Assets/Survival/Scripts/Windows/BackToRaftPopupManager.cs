/*
 * Runs the popup that offers to take the player from an island back to the raft. Listen sends both
 * close actions to OnClose, which fires the back signal and refreshes the interaction tree, and
 * sends the confirm action to OnBackToRaft. Show fills the popup with counts from the island
 * spawner, but only when the spawner holds an island model. Confirming fires back, disables any
 * ExitFromScene component, updates the island markers and starts shading with OnReturn as its
 * callback. OnReturn moves the player, reports the return, regenerates and saves the islands and
 * restarts the HUD flashing and training.
 */
using System;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Adrvertise;
using Construct;
using Construct.Controllers;
using Construct.Replace.Signals;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Widgets;
using Acme.Analytics;
using Survival.Windows.Panels;
using LoadLevelManager.Signals;
using RateUs.Signals;
using Statistics.Signals;
using Survival.Islands;
using Survival.Islands.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Survival.Islands.View;
using Survival.Views;
using Survival.Views.UIView;
using Survival.GlobalMap;

namespace Survival.Windows
{
    public class BackToRaftPopupManager : AbstractWindowManager, IPopUp
    {
        private readonly UIBackToRaftPopup _view;
        private readonly OnBack _onBack;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly IslandsGenerator _islandsGenerator;
        private readonly SpawingObjectsManagerForIsland _spawing;
        private readonly Builder _builder;
        private readonly InteractableInterface.Signals.UpdateInterfaceTree _updateTree;
        private readonly InterstitialController _interstitialController;

        private readonly AnalyticsRaft _analyticsRaft;
        private readonly PlayerOnIsland _playerOnIsland;
        private readonly Shading _shading;
        private readonly PlayerPositionManager _playerPositionManager;
        private readonly HudControlsManager _hudControlsManager;
        private readonly Show _showRateUs;
        


        /// <summary>
        /// Stores the injected collaborators; the view is also passed to the base window manager.
        /// </summary>
        public BackToRaftPopupManager(UIBackToRaftPopup view, OnBack onBack,
        StatisticsAdd statisticsAdd,
        IslandsGenerator islandsGenerator, SpawingObjectsManagerForIsland spawing, Builder builder, Shading shading,
        InteractableInterface.Signals.UpdateInterfaceTree updateTree, InterstitialController interstitialController,
        AnalyticsRaft analyticsRaft, PlayerOnIsland playerOnIsland, PlayerPositionManager playerPositionManager, Show showRateUs,
        HudControlsManager hudControlsManager) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _statisticsAdd = statisticsAdd;
            _islandsGenerator = islandsGenerator;
            _spawing = spawing;
            _builder = builder;
            _shading = shading;

            _analyticsRaft = analyticsRaft;
            _playerOnIsland = playerOnIsland;
            _updateTree = updateTree;
            _interstitialController = interstitialController;
            _playerPositionManager = playerPositionManager;
            _hudControlsManager = hudControlsManager;
            _showRateUs = showRateUs;

            Debug.Log($"Survival.Windows----{this.GetType().Name}======>  " + _view.name);

        }

        public override void Listen()
        {
            // The first and second view callbacks both go to OnClose, so either close action
            // behaves the same way.
            _view.Listen(OnClose, OnClose, OnBackToRaft);
        }

        private void OnClose()
        {
            _onBack.Fire();
            _updateTree.Fire();
        }

        public override void Show()
        {
            Debug.Log($"Survival.Windows----{this.GetType().Name}======>  " + _view.name);
            base.Show();
            _updateTree.Fire();
            // Without an island model there is nothing to count, so the view keeps its previous
            // numbers and the open event is not reported.
            if (_spawing.GetModel() == null) return;
            _view.SetCount(_spawing.GetSeeObjects(), _spawing.GetGeneratedCountContainers());

            _analyticsRaft.OnTutorialEvent("island.goback.window.open");
        }

        private void OnBackToRaft()
        {
            _analyticsRaft.OnTutorialEvent("island.goback.window.click");
            _analyticsRaft.OnIslandGoBack();

            Debug.Log("back");

            _onBack.Fire();

            // Looked up in the scene when the button is pressed rather than injected; when no such
            // component exists this step is skipped.
            var exit = UnityEngine.Object.FindObjectOfType<ExitFromScene>();
            if (exit != null) exit.enabled = false;

            _islandsGenerator.UpdateMarkers();
            // OnReturn is handed to the shading as its callback, so the teleport, statistics and
            // save steps run from there rather than here.
            _shading.ShowShading(OnReturn, false);
        }

        private void OnReturn()
        {
            var movement = UnityEngine.Object.FindObjectOfType<Movement>();
            // Places the player one unit above a free raft section chosen with the Ground and
            // Center placements. Without a Movement component only an error is logged, and the
            // rest of the return still runs.
            if (movement != null) movement.transform.position = _builder.GetFreeSectionAir(Air.Ground, Air.Center) + Vector3.up;
            else Debug.LogErrorFormat("[{0}] can't find Movement", GetType());
            _statisticsAdd.Fire("click.return.raft", 1);
            _showRateUs.Fire();
            _analyticsRaft.OnTutorialEvent("raft.return");
            _playerPositionManager.BackToRaft();
            // The model is read once and checked before each island call, so a return with no
            // current island still saves and restarts the HUD training.
            var model = _spawing.GetModel();
            
            if (model != null) _playerOnIsland.Fire(false, model.Index);
            
            if (model != null) _islandsGenerator.RegenerateIsland(model.Index);
            // Runs after the regeneration above, so the regenerated island is included in what
            // gets saved.
            _islandsGenerator.Save();
            _hudControlsManager.StartFlashing(true);
            _hudControlsManager.StartStopTraining();
        }
    }
}

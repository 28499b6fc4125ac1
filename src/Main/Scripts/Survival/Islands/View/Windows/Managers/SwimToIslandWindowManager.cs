/*
 * Manages the window for sailing to an island. The caller sets the IslandManager, cost and
 * description first; the description reads that island's model for its picture and the trophies
 * listed in ResOnIslandData. Swim asks TryRemoveStatus to cover the food and water cost. When the
 * statuses are enough, it closes the window, destroys every enemy manager, lowers Hunger and
 * Thirst by the cost, marks the model as moving and starts the trip for the cost's time.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using DropContainers.Resource;
using ItemsPurchase;
using static ItemsPurchase.Signals;
using Survival.Ai.Enemy;
using Survival.Islands.Data;
using Survival.Islands.View.Windows.View;
using Survival.Scales.Interfaces;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine;

namespace Survival.Islands.View.Windows.Managers {
  public class SwimToIslandWindowManager : AbstractWindowManager, IPopUp {
    private readonly SwimToIslandWindow _view;
    private readonly OnBack _onBack;
    private readonly LocalizationManager _localizationManager;
    private readonly DropContainers.Resource.DropContainers _dropContainers;
    private readonly IslandPrefabs _islands;
    private readonly EnemyFabric _enemyFabric;
    private readonly IslandRequired _islandRequired;
    private readonly ICharacteristicManager _characteristicsManager;
    private readonly TryRemoveStatus _removeStatus;
    private readonly HudControlsManager _hudControlsManager;
    private readonly Islands.ResOnIsland.Model.ResOnIslandData _resOnIslandData;
    private readonly Islands.Data.IslandsEnvironmentObjects _islandsEnvironmentObjects;
    /// <summary>
    /// Must be set through SetIslandManager before SetDescription or OnSwim, both of which
    /// dereference it.
    /// </summary>
    private IslandManager _island;
    private OpenSignal<NeedWaterFoodWindowManager, NeedWaterFoodWindowManager.Model> _needWaterWindowManager;

    public SwimToIslandWindowManager(
      SwimToIslandWindow view,
      OnBack onBack,
      LocalizationManager localizationManager,
      IslandPrefabs islands,
      EnemyFabric enemyFabric,
      IslandRequired islandRequired,
      ICharacteristicManager characteristicsManager,
      DropContainers.Resource.DropContainers dropContainers,
      TryRemoveStatus removeStatus,
      HudControlsManager hudControlsManager,
      Islands.ResOnIsland.Model.ResOnIslandData resOnIslandData,
      IslandsEnvironmentObjects islandsEnvironmentObjects
    ) : base(view) {
      _view = view;
      _onBack = onBack;
      _localizationManager = localizationManager;
      _dropContainers = dropContainers;
      _islands = islands;
      _enemyFabric = enemyFabric;
      _islandRequired = islandRequired;
      _characteristicsManager = characteristicsManager;
      _removeStatus = removeStatus;
      _hudControlsManager = hudControlsManager;
      _resOnIslandData = resOnIslandData;
      _islandsEnvironmentObjects = islandsEnvironmentObjects;
    }

    public override void Show() {
      base.Show();
      // Opening this window stops the map button's flash on the HUD.
      _hudControlsManager.HideMapButtonFlash();
    }

    public override void Listen() {
      _view.Listen(OnClose, OnSwim);
    }

    private void OnClose() {
      _onBack.Fire();
    }

    public void SetIslandManager(IslandManager island) {
      _island = island;
    }

    public void SetParameters(IslandRequiredModel.CostModel cost) {
      _view.SetCost(cost);
    }

    public void SetDescription(string desc) {
      var islandModel = _island.GetModel();
      var description = _localizationManager.Get("Islands", desc);
      _view.SetHeader(description);

      _view.SetIcon(_islands.GetPicture(islandModel.IslandType));

      var items = _resOnIslandData.GetShowInWindowResForIsland(islandModel.Index.GetUid());
      var trophies = _islands.GetItems(items);
      _view.SetTrophies(trophies);
    }

    private void OnSwim() {
      // Unless the island manager reports IsNorm, nothing is charged and the window stays open.
      if ( !_island.IsNorm() ) {
        return;
      }

      var islandModel = _island.GetModel();
      var cost = _islandRequired.GetCost(islandModel.Index);
      // HValue takes the food cost and TValue the water cost. The model and cost are captured in
      // OnEnough, so the later deduction uses the same values that were requested.
      var data = new ItemsPurchaseManager.StatusData {
        HValue = cost.Food,
        TValue = cost.Water,
        OnEnough = () => OnStatusesEnough(islandModel, cost),
        Placement = "buy.ingridients.swimToIsland"
      };
      _removeStatus.Fire(data);
    }

    private void OnStatusesEnough(IslandModel model, IslandRequiredModel.CostModel cost) {
      OnClose();
      
      foreach (var kvp in _enemyFabric.GetManagers()) {
        kvp.Value.Destroy();
      }

      // Both are downward changes by the cost amount, so a cost of 10 food and 5 water lowers
      // Hunger by 10 and Thirst by 5.
      var changes = new Scales.ChangesData(Scales.DataBase.EffectType.down, Int32.MinValue, cost.Food, string.Empty);
      var thirstChanges = new Scales.ChangesData(Scales.DataBase.EffectType.down, Int32.MinValue, cost.Water, string.Empty);
      _characteristicsManager.Change("Hunger", changes);
      _characteristicsManager.Change("Thirst", thirstChanges);
      // InMoving is set before MovingToIsland, so the model already reads as travelling when the
      // trip starts.
      model.InMoving = true;
      _island.MovingToIsland(cost.Time);
    }

    private void AddItem(Dictionary<string, int> items, string uid, int countUid) {
      if ( items.ContainsKey(uid) ) {
        var last = items[uid];
        items.Remove(uid);
        items.Add(uid, last + countUid);
      }
      else {
        items.Add(uid, countUid);
      }
    }
  }
}

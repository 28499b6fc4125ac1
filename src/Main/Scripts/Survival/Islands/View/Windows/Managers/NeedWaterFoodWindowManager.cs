/*
 * Manages the pop-up saying water or food is short, and offers to open the station that provides
 * it. Open stores the parent's close callback and takes the station name from the view. OnOk
 * searches the scene's UIStationComponent objects for that name. On a match it closes this window,
 * the parent and the map panel, then fires OpenStation with the match.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.Islands.View;
using Survival.Islands.View.Windows.View;
using Survival.Signals;
using UnityEngine;

namespace Survival.Islands.View.Windows.Managers {
  public class NeedWaterFoodWindowManager : AbstractWindowManager, Acme.Gui.Interfaces.IOpen<NeedWaterFoodWindowManager.Model>, Acme.Gui.Interfaces.IPopUp {
    public class Model {
      public Action CloseParent;
      public bool NeedWater;
      public bool NeedFood;
    }

    private readonly NeedWaterFoodWindow _view;
    private readonly OnBack _onBack;
    private readonly OpenStation _openStation;
    private readonly MapPanelManager _mapWindowInterfaceManager;
    private Action _closeParent;
    private string _stationName;

    public NeedWaterFoodWindowManager(NeedWaterFoodWindow view, OnBack onBack, OpenStation openStation,
      MapPanelManager mapWindowInterfaceManager) : base(view) {
      _view = view;
      _onBack = onBack;
      _openStation = openStation;
      _mapWindowInterfaceManager = mapWindowInterfaceManager;
    }

    public override void Listen() {
      _view.Listen(OnClose, OnOk);
    }

    private void OnOk() {
      var stations = GameObject.FindObjectsOfType<Survival.Components.UIStationComponent>();
      foreach (var uiStationComponent in stations) {
        if (uiStationComponent.Station != _stationName) {
          continue;
        }

        OnClose();
        _closeParent();
        _mapWindowInterfaceManager.Close();
        _openStation.Fire(uiStationComponent);
        return;
      }

      // When no station matches, nothing is closed and only this error is logged.
      Debug.LogError("[NeedWaterWindowManager] Can't find station " + _stationName);
    }

    private void OnClose() {
      _onBack.Fire();
    }

    public void Open(Model value) {
      _closeParent = value.CloseParent;

      if (value.NeedWater) {
        _stationName = _view.SetNeedWater();
      }

      // With both flags set, this branch runs second, so the food station name and food text win.
      if (value.NeedFood) {
        _stationName = _view.SetNeedFood();
      }
    }
  }
}

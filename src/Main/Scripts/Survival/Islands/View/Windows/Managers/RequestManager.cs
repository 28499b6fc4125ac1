/*
 * Manages the pop-up that lists what an island requires. Open must run before Show. Open stores
 * the requirement list, the island model and the single requirement the OK button acts on, and
 * sets the localized description and the island picture. Show clears old rows and builds one per
 * requirement. OK opens crafting for a construction requirement and only logs an error for any
 * other kind.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Islands.Data;
using Survival.Islands.View.Windows.View;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine;

namespace Survival.Islands.View.Windows.Managers {
  public class RequestManager : AbstractWindowManager, IOpen<IslandCheckConditions.DataForRequirementWindow>,
    IPopUp {
    private readonly IslandConditionsView _view;
    private readonly OnBack _onBack;
    private readonly LocalizationManager _localizationManager;
    private readonly IslandPrefabs _islands;
    private readonly Items _items;
    private readonly HudControlsManager _hudControlsManager;
    private IslandRequiredModel _requirements;
    private IslandModel _model;
    private IslandRequiredModel.Requirement _need;

    public RequestManager(
      IslandConditionsView view,
      OnBack onBack,
      LocalizationManager localizationManager,
      IslandPrefabs islands,
      Items items,
      HudControlsManager hudControlsManager
    ) : base(view) {
      _view = view;
      _onBack = onBack;
      _localizationManager = localizationManager;
      _islands = islands;
      _items = items;
      _hudControlsManager = hudControlsManager;
    }

    public override void Listen() {
      _view.Listen(OnClose, OnOk);
    }

    public override void Show() {
      base.Show();
      // Rows are cleared on every Show, so reopening the window does not stack a second set.
      _view.ClearCells();
      CreateRequestCells();
    }

    public void Open(IslandCheckConditions.DataForRequirementWindow value) {
      _requirements = value.Requirements;
      _model = value.Model;
      _need = value.Need;
      _view.SetTextDescription(_localizationManager.Get("Islands", _model.GetDescription()));
      _view.SetIcon(_islands.GetPicture(_model.IslandType));
    }

    private void OnOk() {
      string cons = _need.Uid;
      if ( _need.Constructions )
      {
        _hudControlsManager.CraftOpen(cons);
        return;
      }
      Debug.LogErrorFormat(
        "[{0}]\n Item requirement not yet implemented!",
        GetType());
    }

    private void OnClose() {
      _onBack.Fire();
    }

    private void CreateRequestCells() {
      foreach ( var requirement in _requirements.Requirements ) {
        // Each requirement's Uid is matched against the item list to find its icon. The same Uid
        // is the localization table for its Name entry, and Count becomes the amount text.
        _view.CreateCell(_items.List.Find(i => requirement.Uid == i.Uid.Uid).Icon, _localizationManager.Get(requirement.Uid, "Name"),
          requirement.Count);
      }
    }
  }
}

/*
 * Runs the festive shop window. The constructor loads the saved purchase flags and sets the static
 * skin flag. Show fills the countdown, prices and purchased states. Each purchase first asks,
 * through a signal, whether the player has enough festive currency. Only in the success callback
 * are the flags set, the currency removed and the state saved. The hook is bought only once the
 * belt also has space for it. The third button and the info buttons open other windows through
 * Transitions.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Cloud.DataService.Interfaces;
using Adrvertise;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace.NewYear.InfoPop;
using ItemsPurchase;
using static ItemsPurchase.Signals;
using Survival.Controllers;
using Survival.Signals;
using Survival.Windows;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.NewYear {
  public class NewYearWindowManager : AbstractWindowManager {
    private const string SAVE_KEY = "purchased.newyear.items";
    
    private readonly NewYearWindowView _view;
    private readonly OnBack _onBack;
    private readonly LocalizationManager _localization;
    private readonly Transitions _transitions;
    private readonly NewYearSettings _newYearSettings;
    private readonly TryRemoveItems _tryRemoveItems;
    private readonly AddItemGroup _addItemGroup;
    private readonly Items _itemsDb;
    private readonly IDataService _dataService;
    private readonly HudBeltManager _hudBeltManager;
    private readonly AnalyticsRaft _analyticsRaft;
    private readonly StackContainer _container;

    /// <summary>
    /// Slot 1 records the skin purchase and slot 2 the hook purchase. Each slot index matches a
    /// button index in the view.
    /// </summary>
    private PurchasedNewYearItems _purchased;

    /// <summary>
    /// Static, so constructions can read it when they wake up. It is set from the saved data at
    /// load and set to true when the skin is bought.
    /// </summary>
    public static bool NewYearSkin;

    [Serializable]
    private class PurchasedNewYearItems {
      public bool[] Items;

      public PurchasedNewYearItems() {
        Items = new bool[3];
      }
    }

    public NewYearWindowManager(NewYearWindowView view,
      OnBack onBack,
      LocalizationManager localization,
      Transitions transitions,
      NewYearSettings newYearSettings,
      TryRemoveItems tryRemoveItems,
      AddItemGroup addItemGroup,
      Items itemsDb,
      IDataService dataService,
      StackContainer container,
      HudBeltManager hudBeltManager,
      AnalyticsRaft analyticsRaft) : base(view) {
      _view = view;
      _onBack = onBack;
      _localization = localization;
      _transitions = transitions;
      _newYearSettings = newYearSettings;
      _tryRemoveItems = tryRemoveItems;
      _addItemGroup = addItemGroup;
      _itemsDb = itemsDb;
      _dataService = dataService;
      _hudBeltManager = hudBeltManager;
      _analyticsRaft = analyticsRaft;
      _container = container;

      Load();
    }

    public static DateTime EndDate() {
      return new DateTime(2019, 01, 21);
    }

    public override void Show() {
      base.Show();
      // The time left is shown as days, hours and minutes with localized units. For example, 2
      // days 5 hours 30 minutes remaining reads "2 D 5 H 30 M" before localization of the units.
      var ts = EndDate() - DateTime.Now;
      var time = ts.Days + " " + _localization.Get("Time", "D", false)
                 + " "
                 + ts.Hours + " " + _localization.Get("Time", "H", false)
                 + " "
                 + ts.Minutes + " " + _localization.Get("Time", "M", false);
      _view.SetEndCounter(time);
      _view.SetCostButtons(_newYearSettings.CostButton2, _newYearSettings.CostButton3);
      SetPurchasedButtons();
    }

    /// <summary>
    /// Only ever switches buttons to their purchased state and never back, so a flag that is
    /// cleared does not restore its button.
    /// </summary>
    private void SetPurchasedButtons() {
      for (var i = 0; i < _purchased.Items.Length; i++) {
        if (_purchased.Items[i]) {
          _view.SetButtonPurchased(i);
        }
      }
    }


    public override void Listen() {
      _view.Listen(GoOnNewYearTab,
        BuySkin,
        BuyHook,
        Close, OnInfo);
    }

    private void Close() {
      _onBack.Fire();
    }

    private void GoOnNewYearTab() {
      Close();
      _transitions.Crafting.Fire(new CraftingStudiedManager.CraftOpenValue("NewYear", string.Empty));
    }

    /// <summary>
    /// The hook costs CostButton3 units of the festive currency item. Nothing is removed here: the
    /// removal signal only checks the amount and then calls OnEnough.
    /// </summary>
    private void BuyHook() {
      var ingredients = new[] {
        new Ingredient {
          Amount = _newYearSettings.CostButton3,
          Thing = new ThingType(_newYearSettings.UidItem),
          Item = _itemsDb.Get(_newYearSettings.UidItem)
        }
      };
      var data = new ItemsPurchaseManager.IngredientData {
        OnEnough = () => OnSuccessHookPurchased(ingredients),
        Placement = "buy_newyear_hook",
        Ingredients = ingredients
      };
      _tryRemoveItems.Fire(data);
    }

    /// <summary>
    /// A second check asks the belt for space for one hook. The flag, currency removal, save, belt
    /// update and analytics all run only after that space check succeeds.
    /// </summary>
    private void OnSuccessHookPurchased(Ingredient[] ingredients) {
      var hook = _itemsDb.Get("ChristmasHook");

      var data = new InventoryObserver.Data {
        ContainerId = "Belt",
        OnSpaceEnough = () => {
          _purchased.Items[2] = true;
          RemoveIngredients(ingredients);
          Save();
          SetPurchasedButtons();
          _hudBeltManager.OnBelt(hook);
          _analyticsRaft.NewYearPurchases(AnalyticsRaft.TypeNewYearPurchases.Hook);
        },
        Placement = "newyear_hook",
        Cells = new Cell[1]
      };
      data.Cells[0] = new Cell();
      data.Cells[0].Set(hook, 1, 0);
      _addItemGroup.Fire(data);
    }

    /// <summary>
    /// Removes each ingredient from the stack container by thing type and amount. This runs only
    /// after the success callbacks have fired.
    /// </summary>
    private void RemoveIngredients(Ingredient[] ingredients) {
      foreach (var ingredient in ingredients) {
        _container.Remove(ingredient.Thing, ingredient.Amount);
      }
    }

    /// <summary>
    /// Same flow as BuyHook, but it charges CostButton2 and has no inventory space check, because
    /// the skin is a flag rather than an item.
    /// </summary>
    private void BuySkin() {
      var ingredients = new[] {
        new Ingredient {
          Amount = _newYearSettings.CostButton2,
          Thing = new ThingType(_newYearSettings.UidItem),
          Item = _itemsDb.Get(_newYearSettings.UidItem)
        }
      };
      var data = new ItemsPurchaseManager.IngredientData {
        OnEnough = () => OnSuccessSkinPurchased(ingredients),
        Placement = "buy_newyear_garland",
        Ingredients = ingredients
      };
      _tryRemoveItems.Fire(data);
    }

    private void OnSuccessSkinPurchased(Ingredient[] ingredients) {
      // The static flag is set before saving, so constructions that wake up after this use the
      // festive look.
      NewYearSkin = true;
      _purchased.Items[1] = true;
      RemoveIngredients(ingredients);
      Save();
      SetPurchasedButtons();
      _analyticsRaft.NewYearPurchases(AnalyticsRaft.TypeNewYearPurchases.Skin);
    }
    
    private void OnInfo(int index) {
      _transitions.InfoWindow.Fire(index);
    }

    /// <summary>
    /// Starts with three false slots and replaces them with saved data when the key exists. The
    /// skin flag is then taken from slot 1.
    /// </summary>
    private void Load() {
      _purchased = new PurchasedNewYearItems();
      if (_dataService.Has(SAVE_KEY)) {
        _purchased = _dataService.GetObject<PurchasedNewYearItems>(SAVE_KEY);
      }

      NewYearSkin = _purchased.Items[1];
    }

    /// <summary>
    /// Writes the whole flag set under one key and then saves the data service at once, so a
    /// purchase is saved as soon as it succeeds.
    /// </summary>
    private void Save() {
      _dataService.SetObject(SAVE_KEY, _purchased);
      _dataService.Save();
    }

    /// <summary>
    /// Holds the open signals for the crafting window and the info popup. Both are obtained from
    /// the windows controller once, at construction.
    /// </summary>
    public class Transitions {
      public readonly OpenSignal<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue> Crafting;
      public readonly OpenSignal<NewYearInfoWindowManager, int> InfoWindow;

      public Transitions(WindowsController window) {
        Crafting = window.Window<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue>();
        InfoWindow = window.Window<NewYearInfoWindowManager, int>();
      }
    }
  }
}

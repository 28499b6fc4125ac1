/*
 * A state machine runs replace mode through None, Init and Choose, and publishes the state through
 * an observable registered with the observer manager. Replace signals drive it: Init starts
 * selection, Choose hands the chosen building to the crafting flow as a one-item cell and hides
 * the original, and Craft enters Choose with no building. Remove and Upgrade act on the chosen
 * building. ReplaceReset reactivates the building, ends the event messages and the crafting flow,
 * and clears all flags. Many steps both call ReplaceReset and fire the Reset signal, whose
 * listener here returns at the None guard. The signal still reaches the panel, the stuck checker
 * and the static flag.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Helpers;
using Adrvertise;
using Construct.Controllers;
using Construct.Model;
using Construct.Replace.Signals;
using Containers.Models;
using LoadLevelManager.Signals;
using Observer;
using Observer.Models;
using Save;
using Survival.Drawers;
using Survival.Signals;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Construct.Replace
{
    public class ReplaceManager
    {
        public class Transitions
        {
            public OpenSignal<AlertPopupManager, string> Alert;
            public OpenSignal<ConstructionUpgradePopupManager, ConstructionUpgradePopupManager.Data> Upgrade;
            public Transitions(WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
                Upgrade = window.Window<ConstructionUpgradePopupManager, ConstructionUpgradePopupManager.Data>();
            }
        }

        private const string INIT = "ReplaceBuilding.Init";
        private const string CHOOSE = "ReplaceBuilding.Choose";
        private const string CRAFT = "CraftBuilding.Choose";
        
        private readonly ReplaceSignals _replaceSignals;
        private readonly EventMessage _eventMessage;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly ObserverManager _observerManager;
        private readonly CraftBuilding _craftBuilding;
        private readonly Builder _builder;
        private readonly Items _itemsDb;
        private readonly Transitions _transitions;
        private readonly UnloadLevel _unloadLevel;
        private readonly RemoveItem _removeItem;
        
        /// <summary>
        /// Backs the _condition property, so every state change goes through SetValue and is
        /// published to observers.
        /// </summary>
        private Observable<ReplaceCondition> _conditionObs = new Observable<ReplaceCondition>(nameof(ReplaceCondition), true);
        private ReplaceCondition _condition
        {
            get => _conditionObs.Value;
            set => _conditionObs.SetValue(value);
        }

        private ConstructionInstance _construction;
        private bool _hasChilds;
        /// <summary>
        /// True only for a Craft session, which has no existing building. Remove and Upgrade return
        /// early while it is set.
        /// </summary>
        private bool _isCrafting;

        public ReplaceManager(
            ReplaceSignals replaceSignals, 
            ObserverManager observerManager, 
            CraftBuilding craftBuilding,
            Items itemsDb, Builder builder, Transitions transitions, UnloadLevel unloadLevel, RemoveItem removeItem, EventMessage eventMessage, AnalyticsRaft analyticsRaft)
        {
            _replaceSignals = replaceSignals;
            _eventMessage = eventMessage;
            _analyticsRaft = analyticsRaft;
            _craftBuilding = craftBuilding;
            _itemsDb = itemsDb;
            _builder = builder;
            _transitions = transitions;
            _unloadLevel = unloadLevel;
            _removeItem = removeItem;
            observerManager.RegisterObservable(ref _conditionObs);
            _replaceSignals.InitReplace.Listen(ReplaceInit);
            _replaceSignals.ChooseReplace.Listen(ReplaceChoose);
            _replaceSignals.ResetReplace.Listen(ReplaceReset);
            _replaceSignals.CraftBuilding.Listen(CraftBuilding);
            _replaceSignals.RemoveBuilding.Listen(RemoveBuilding);
            _replaceSignals.UpgradeBuilding.Listen(UpgradeBuilding);
            _unloadLevel.Listen(OnUnloadLevel);
        }

        private void OnUnloadLevel()
        {
            _replaceSignals.InitReplace.Unlisten(ReplaceInit);
            _replaceSignals.ChooseReplace.Unlisten(ReplaceChoose);
            _replaceSignals.ResetReplace.Unlisten(ReplaceReset);
            _replaceSignals.CraftBuilding.Unlisten(CraftBuilding);
            _replaceSignals.RemoveBuilding.Unlisten(RemoveBuilding);
            _replaceSignals.UpgradeBuilding.Unlisten(UpgradeBuilding);
            _unloadLevel.Unlisten(OnUnloadLevel);
        }
        
        private void ReplaceInit()
        {
            if (_condition == ReplaceCondition.Init)
            {
                return;
            }
            
            _eventMessage.Fire(INIT, EventMessageType.Start);
            _condition = ReplaceCondition.Init;
        }
        
        /// <summary>
        /// A repeated Choose while already in Choose is ignored. _hasChilds is only ever set to
        /// true here; it is cleared in ReplaceReset.
        /// </summary>
        private void ReplaceChoose(ConstructionInstance instance)
        {
            if (instance == null)
            {
                return;
            }

            if (_condition == ReplaceCondition.Choose)
            {
                return;
            }

            if (_builder.HasChilds(instance))
            {
                _hasChilds = true;
            }
            
            // The Choose start message is fired before the item lookup. If the lookup fails, the
            // state does not change and the building stays active.
            _eventMessage.Fire(CHOOSE, EventMessageType.Start);

            var cell = new Cell();
            var thing = _itemsDb.Get(instance.Element);
            if (thing == null)
            {
                return;
            }
            cell.Put(thing, 1);
            
            // The child callback is passed only for buildings with children. For other buildings
            // the crafting flow receives null.
            System.Action hasChildAction = null;
            if (_hasChilds)
            {
                hasChildAction = OnHasChild;
            }
            _craftBuilding.Fire(cell, OnReplaceDone, OnReplaceCancel, hasChildAction);
            _construction = instance;
            if (instance != null)
            {
                // The original is hidden while it is being moved. ReplaceReset reactivates it.
                _construction.Deactivate();
            }
            _condition = ReplaceCondition.Choose;
        }

        private void RemoveBuilding()
        {
            if (_isCrafting)
            {
                return;
            }

            // A building with children is not removed. Replace mode is reset and an alert is shown
            // instead.
            if (_hasChilds)
            {
                ReplaceReset();
                _replaceSignals.ResetReplace.Fire();
                _transitions.Alert.Fire("RemoveBuilding");
                return;
            }
            
            _builder.RemoveObject(_construction.Uid);
            ReplaceReset();
            _replaceSignals.ResetReplace.Fire();
        }

        private void UpgradeBuilding()
        {
            if (_isCrafting)
            {
                return;
            }

            // These values are copied before ReplaceReset, because the reset nulls _construction.
            var cellUid = _construction.Element;
            var currentUid = _construction.Uid;
            var currentLevel = _construction.Level;
            
            ReplaceReset();
            _replaceSignals.ResetReplace.Fire();

            var construction = _builder.GetElement(cellUid);
            // Level is treated as 1-based: Upgrades[level - 1] is the current stage and
            // Upgrades[level] is the next. For example, level 2 with 3 upgrades shows Upgrades[1]
            // to Upgrades[2], and level 3 with 3 upgrades returns here.
            if (currentLevel >= construction.Upgrades.Length)
            {
                return;
            }
            var currentIcon = construction.Upgrades[currentLevel - 1].Icon;
            var nextIcon = construction.Upgrades[currentLevel].Icon;
            var ingredients = construction.Upgrades[currentLevel].Ingredients;
            // In sandbox mode the upgrade is applied at once, without the ingredient popup.
            if (SaveGameManager.SandboxEnabled)
            {
                OnEnough(currentUid, ingredients, cellUid, currentLevel);
                return;
            }
            
            var data = new ConstructionUpgradePopupManager.Data
            {
                CurrentIcon = currentIcon,
                NextIcon = nextIcon,
                Ingredients = ingredients,
                Construction = cellUid,
                OnEnough = () => OnEnough(currentUid, ingredients, cellUid, currentLevel)
            };

            _transitions.Upgrade.Fire(data);
        }

        /// <summary>
        /// Applies an upgrade: swaps the building's view, reports the new level (level + 1), and
        /// removes each ingredient amount from the player. The final ReplaceReset returns at once
        /// unless a new replace session has started since.
        /// </summary>
        private void OnEnough(string uid, Ingredient[] ingredients, string element, int level)
        {
            _builder.ChangeView(uid);
            _analyticsRaft.OnBuildingUpgrade(element, level + 1);
                
            foreach (var ingredient in ingredients)
            {
                _removeItem.Fire(ingredient.Thing.Uid, ingredient.Amount);
            }

            ReplaceReset();
        }

        /// <summary>
        /// Enters Choose without a building, so Remove and Upgrade are blocked until a reset.
        /// </summary>
        private void CraftBuilding()
        {
            if (_condition == ReplaceCondition.Choose)
            {
                return;
            }
            
            _isCrafting = true;
            _eventMessage.Fire(CRAFT, EventMessageType.Start);
            _condition = ReplaceCondition.Choose;
        }

        /// <summary>
        /// A reset in the None state does nothing, which makes repeated resets harmless. Otherwise
        /// it fires Finish for all three message keys, whether or not each was started. It also
        /// ends the crafting flow with a null cell and empty callbacks.
        /// </summary>
        private void ReplaceReset()
        {
            if (_condition == ReplaceCondition.None)
            {
                return;
            }
            if (_construction != null)
            {
                _construction.Activate();
                _construction = null;
            }
            
            _eventMessage.Fire(CHOOSE, EventMessageType.Finish);
            _eventMessage.Fire(INIT, EventMessageType.Finish);
            _eventMessage.Fire(CRAFT, EventMessageType.Finish);
            _craftBuilding.Fire(null, () => { }, () => { }, null);
            _hasChilds = false;
            _isCrafting = false;
            _condition = ReplaceCondition.None;
        }
        
        private void OnReplaceDone()
        {
            _replaceSignals.ResetReplace.Fire();
        }

        private void OnReplaceCancel()
        {
            _replaceSignals.ResetReplace.Fire();
        }

        /// <summary>
        /// The Reset signal runs ReplaceReset through this class's own listener, so the direct call
        /// that follows hits the None guard.
        /// </summary>
        private void OnHasChild()
        {
            _replaceSignals.ResetReplace.Fire();
            ReplaceReset();
            _transitions.Alert.Fire("ReplaceBuilding");
        }
    }
}

/*
 * Handles two kinds of purchase request that arrive as signals. For an item request it compares
 * the required amounts with what the container holds, prices the shortfall and opens a purchase
 * window, or a special New Year offer window when the missing items include the New Year item.
 * Paying with dublons or a rewarded video then adds the missing items to the inventory. For a
 * status request it compares hunger and thirst with the required values and later raises them
 * through the characteristic manager. Each request is kept in fields until the window buttons call
 * back, so a newer request replaces an older one.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Market;
using Advertising.Enums;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using DefaultNamespace.NewYear;
using DefaultNamespace.NewYear.Popup;
using Dublons.Signals;
using LoadLevelManager.Signals;
using Other;
using Survival.Controllers;
using Survival.Models;
using Survival.Scales;
using Survival.Scales.Interfaces;
using Survival.Signals;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using Zenject;
using EffectType = Survival.Scales.DataBase.EffectType;

namespace ItemsPurchase
{
    public class ItemsPurchaseManager
    {
        private readonly Signals.TryRemoveItems _tryRemove;
        private readonly Signals.TryRemoveStatus _tryRemoveStatus;
        private readonly UnloadLevel _unloadLevel;
        private readonly AdvertiseShow _advertiseShow;
        private readonly NewYearSettings _newYearSettings;
        private readonly MarketController _marketController;
        private readonly Loading _loading;
        private readonly Adrvertise.AnalyticsRaft _analyticsRaft;
        private readonly StackContainer _container;
        private readonly DublonSignals _dublonSignals;
        private readonly Transitions _transitions;
        private readonly AddItemGroup _addItemGroup;
        private readonly PlayerStatus _playerStatus;
        private readonly Items _itemsDb;
        private readonly ICharacteristicManager _characteristicsManager;
        /// <summary>
        /// Set by the latest request of either kind and passed on as the placement of the video,
        /// the dublon charge and the inventory add.
        /// </summary>
        private string _placement;
        /// <summary>
        /// For each ingredient index of _iData, how many units are missing, or 0 where stock
        /// suffices; it must stay aligned with _iData.Ingredients.
        /// </summary>
        private int[] _deltas;
        private IngredientData _iData;
        private int _cost;
        /// <summary>
        /// Hunger and thirst shortfalls from the latest status request, never negative, applied by
        /// OnEnoughDublonsForStatus.
        /// </summary>
        private int _deltaH;
        private int _deltaT;
        /// <summary>
        /// Ball count of the last New Year button pressed, read later by CheckSpace.
        /// </summary>
        private int _amountBalls;
        public ItemsPurchaseManager(
            Signals.TryRemoveItems tryRemove,
            Signals.TryRemoveStatus tryRemoveStatus,
            StackContainer container,
            DublonSignals dublonSignals,
            Transitions transitions,
            AddItemGroup addItemGroup,
            PlayerStatus playerStatus, 
            Items itemsDb,
            UnloadLevel unloadLevel,
            AdvertiseShow advertiseShow,
            NewYearSettings newYearSettings,
            MarketController marketController,
            Loading loading, Adrvertise.AnalyticsRaft analyticsRaft,
            ICharacteristicManager characteristicsManager)
        {
            _tryRemove = tryRemove;
            _tryRemoveStatus = tryRemoveStatus;
            _unloadLevel = unloadLevel;
            _advertiseShow = advertiseShow;
            _newYearSettings = newYearSettings;
            _marketController = marketController;
            _loading = loading;
            _analyticsRaft = analyticsRaft;
            _container = container;
            _dublonSignals = dublonSignals;
            _transitions = transitions;
            _addItemGroup = addItemGroup;
            _playerStatus = playerStatus;
            _itemsDb = itemsDb;
            _characteristicsManager = characteristicsManager;
            // Subscribing here makes the handlers live as soon as the container builds this
            // object, which the installer's NonLazy binding does at startup.
            _tryRemove.Listen(OnTryRemove);
            _tryRemoveStatus.Listen(OnTryRemoveStatus);
            _unloadLevel.Listen(OnUnloadLevel);
            Debug.Log("ItemsPurchase----ItemsPurchaseManager=====>  ");

        }

        /// <summary>
        /// After a level unload all three handlers are removed, so this instance no longer reacts
        /// to purchase or status requests.
        /// </summary>
        private void OnUnloadLevel()
        {
            _tryRemove.Unlisten(OnTryRemove);
            _tryRemoveStatus.Unlisten(OnTryRemoveStatus);
            _unloadLevel.Unlisten(OnUnloadLevel);
        }

        private void OnTryRemove(IngredientData iData)
        {
            Debug.Log("ItemsPurchase----ItemsPurchaseManager=====>  "+ iData.Placement);
            // The request is kept in fields because the window buttons call back later; a new
            // request before the player answers replaces it.
            _iData = iData;
            Ingredient[] ingredients = iData.Ingredients;
            Action onEnough = iData.OnEnough;
            //2.СОХРАНЯЕМ ТОЧКУ (ГДЕ ОТКРЫТО ОКНО КОШЕЛЬКА)
            _placement = iData.Placement;
            _cost = 0;
            // _cost and _deltas are rebuilt from scratch for every request.
            _deltas = new int[ingredients.Length];
            for (var i = 0; i < ingredients.Length; i++)
            {
                // Stock is counted by the ingredient's Thing uid, while the price comes from the
                // Item of the same ingredient.
                var thingsInBasket = _container.Count(ingredients[i].Thing.Uid);
                // Example: Amount 5 with 2 in the container gives delta 3; at Item.Cost 10 that
                // adds 30 to _cost.
                var delta = ingredients[i].Amount - thingsInBasket;
               

                if (delta > 0)
                {
                    // A missing ingredient priced at 0 cannot be bought, so the request ends with
                    // the NotEnoughProducts popup, with no window and no onEnough.
                    if (ingredients[i].Item.Cost == 0)
                    {   _transitions.Popup.Fire("NotEnoughProducts");
                        return;
                    }
                    _cost += delta * ingredients[i].Item.Cost;
                    _deltas[i] = delta;
                }
                else
                {
                    _deltas[i] = 0;
                }
            }

            // Nothing is missing, so onEnough runs at once without a window.
            if (_cost == 0)
            {
                onEnough.Invoke();
                return;
            }

            //3.ОТКРЫВАЕМ ОКНО
            OpenWindowItemPurchase(false);
        }

        private void OpenWindowItemPurchase(bool forStatus)
        {
            // Only ingredients with a positive shortfall are listed, each with the shortfall as
            // its amount.
            var list = new List<Ingredient>();
            bool isNewYearPurchase = false;
            Item newYearItem = null;
            for (int i = 0; i < _iData.Ingredients.Length; i++)
            {
                if (_deltas[i] > 0)
                {
                    Ingredient ingredient = new Ingredient
                    {
                        Amount = _deltas[i],
                        Item = _iData.Ingredients[i].Item,
                        Thing = _iData.Ingredients[i].Thing
                    };

                    // If any missing item matches the New Year item uid, the New Year window opens
                    // instead and the list is dropped; with several matches the last one is used.
                    if (_iData.Ingredients[i].Item.Uid.Uid == _newYearSettings.UidItem)
                    {
                        isNewYearPurchase = true;
                        newYearItem = _iData.Ingredients[i].Item;
                    }

                    list.Add(ingredient);
                }
            }

            if (isNewYearPurchase)
            {
                StartNewYearWindow(newYearItem);
            }
            else
            {
                StartItemPurchaseWindow(list, forStatus);
            }
        }

        private void StartNewYearWindow(Item item)
        {
            // One offer per PurchaseNewYearCurrency entry; the button index later picks the same
            // entry in OnNewYearButton, and each cost label is that entry's AndroidCost.
            var data = new NewYearItemPurchaseManager.Data();
            data.Android = true;
            var values = _newYearSettings.PurchaseNewYearCurrency;

            data.Items = new List<Ingredient>();
            data.Costs = new string[values.Length];

            for (var i = 0; i < values.Length; i++)
            {
                data.Items.Add(new Ingredient
                {
                    Amount = values[i].AmountItem,
                    Item = item
                });
                data.OnButtons = OnNewYearButton;
                data.Costs[i] = values[i].AndroidCost.ToString();
            }

            _transitions.NewYearPurchase.Fire(data);
        }

        private string GetRealMoneyCost(string iapUid)
        {
            return _marketController.Price(iapUid);
        }

        private void OnNewYearButton(int buttonIndex)
        {
            Debug.Log("click " + buttonIndex);
            // buttonIndex must be a valid index into PurchaseNewYearCurrency; the chosen amount is
            // stored for CheckSpace.
            var cost = _newYearSettings.PurchaseNewYearCurrency[buttonIndex].AndroidCost;
            _amountBalls = _newYearSettings.PurchaseNewYearCurrency[buttonIndex].AmountItem;

            // A zero cost means the offer is paid by a rewarded video; on success OnNewYearEnough
            // adds the balls.
            if (cost == 0)
            {
                _advertiseShow.ShowVideo("newyear_balls", OnNewYearEnough, null);
                return;
            }

            // Otherwise dublons are charged with a delayed subtract, and CheckSpace receives the
            // Action it hands on as OnSpaceEnough.
            _dublonSignals.DublonDelayedSubtract.Fire(cost, CheckSpace,
                () =>
                {
                },
                "newyear_balls");
        }

        /// <summary>
        /// Builds one cell of NewYearBall items with _amountBalls units and asks the inventory to
        /// add it. It then reports an analytics event by matching the amount against the first
        /// three offers: the first is Video, the second Small and the third Big.
        /// PurchaseNewYearCurrency needs at least three entries, and offers with equal amounts
        /// report more than one event.
        /// </summary>
        private void CheckSpace(Action onYes)
        {
            var cell = new Cell();
            var item = _itemsDb.Get("NewYearBall");
            cell.Put(item, _amountBalls);

            var data = new InventoryObserver.Data()
            {
                Cells = new[] { cell },
                OnSpaceEnough = onYes,
                Placement = "NewYearBalls"
            };
            
            
            _addItemGroup.Fire(data);

            if (_amountBalls == _newYearSettings.PurchaseNewYearCurrency[0].AmountItem)
            {
                _analyticsRaft.NewYearBallsPurchases(Adrvertise.AnalyticsRaft.TypeNewYearPurchases.Video);
            }

            if (_amountBalls == _newYearSettings.PurchaseNewYearCurrency[1].AmountItem)
            {
                _analyticsRaft.NewYearBallsPurchases(Adrvertise.AnalyticsRaft.TypeNewYearPurchases.Small);
            }

            if (_amountBalls == _newYearSettings.PurchaseNewYearCurrency[2].AmountItem)
            {
                _analyticsRaft.NewYearBallsPurchases(Adrvertise.AnalyticsRaft.TypeNewYearPurchases.Big);
            }
        }

        /// <summary>
        /// On any response other than Success only the loading indicator stops. On success the
        /// balls are added only when the first reward's product is the New Year item, so Reward
        /// must not be empty.
        /// </summary>
        private void OnCompleteBuyNewYear(Goods goods, Response response)
        {
            if (response != Response.Success)
            {
                OnFail();
                return;
            }

            if (_loading != null)
            {
                _loading.Stop();
            }

            if (goods.Reward[0].Product.Uid != _newYearSettings.UidItem) return;
            
            OnNewYearEnough(Result.Success);
        }

        private void OnFail()
        {
            if (_loading != null)
            {
                _loading.Stop();
            }
        }

        /// <summary>
        /// Ignores unsuccessful video results; otherwise adds the balls with nothing to run when
        /// space is confirmed.
        /// </summary>
        private void OnNewYearEnough(Result res)
        {
            if (res != Result.Success) return;

            CheckSpace(() => { });
        }

        private void StartItemPurchaseWindow(List<Ingredient> items, bool forStatus)
        {
            // Both button callbacks capture forStatus, so the window itself need not know which
            // kind of request it serves.
            var data = new ItemsPurchaseWithVideoManager.Data()
            {
                Cost = _cost,
                Items = items,
                OnCoins = () =>
                {
                    OnBuyForCoins(forStatus);
                },
                OnVideo = () =>
                {
                    OnBuyForVideo(forStatus);
                }
            };
            _transitions.ItemPurchase.Fire(data);
        }

        private void OnBuyForVideo(bool forStatus)
        {
            // The video uses the stored placement; a result other than Success leaves everything
            // unchanged.
            _advertiseShow.ShowVideo(_placement, (result) =>
            {
                if (result != Result.Success)
                    return;
                //ОСОБЕННОСТЬ !!!! У СТАТУСОВ НУЖНА ДРУГАЯ ЛОГИКА
                if (forStatus)
                {
                    OnEnoughDublonsForStatus(_deltaH,_deltaT,_iData.OnEnough);
                    return;
                }
                OnEnough(_iData.OnEnough, _deltas, _iData.Ingredients);
            }, null
            );
        }

        private void OnBuyForCoins(bool forStatus)
        {
            if (forStatus)
            {
                // For a status request the Action handed back by the charge is not used; the
                // shortfalls are applied straight away.
                _dublonSignals.DublonDelayedSubtract.Fire(_cost, x => { OnEnoughDublonsForStatus(_deltaH,_deltaT,_iData.OnEnough); },
                    _iData.OnEnough, _placement);
                return;
            }
            // For an item request that Action becomes OnSpaceEnough of the inventory add in
            // OnEnough.
            _dublonSignals.DublonDelayedSubtract.Fire(_cost, x => { OnEnough(x, _deltas, _iData.Ingredients); },
                _iData.OnEnough, _placement);
        }

        /// <summary>
        /// Turns each nonzero shortfall into one cell, so deltas {3,0,2} give two cells, and adds
        /// them as a group. Items that do not fit go to mail, and onEnoughYes is what the inventory
        /// calls when space is enough.
        /// </summary>
        private void OnEnough(Action onEnoughYes, int[] deltas, Ingredient[] ingredients)
        {
            var cells = new List<Cell>();
            for (var i = 0; i < deltas.Length; i++)
            {
                if (deltas[i] != 0)
                {
                    var cell = new Cell();
                    cell.Put(ingredients[i].Item, deltas[i]);
                    cells.Add(cell);
                }
            }

            var data = new InventoryObserver.Data()
            {
                Cells = cells.ToArray(),
                OnSpaceEnough = onEnoughYes,
                Placement = _placement,
                IfNotEnoughPlaceThenSendToMail = true
            };
            _addItemGroup.Fire(data);
        }


        private void OnTryRemoveStatus(StatusData sData)
        {
            var hValue = sData.HValue;
            var tValue = sData.TValue;
            Action onEnough = sData.OnEnough;
            _placement = sData.Placement;

            // When both hunger and thirst already meet the requested minimums, onEnough runs at
            // once.
            if (_playerStatus.Hunger.Value >= hValue && _playerStatus.Thirst.Value >= tValue)
            {
                onEnough();
                return;
            }

            var cost = 0;

            // Example: hunger 40 against HValue 50 gives _deltaH 10, priced at 10 times the
            // QuestCanned cost; a surplus is clamped to 0.
            _deltaH = hValue - _playerStatus.Hunger.Value;
            if (_deltaH > 0)
            {
                cost += _deltaH * _itemsDb.Get("QuestCanned").Cost;
            }
            else
            {
                _deltaH = 0;
            }

            // Thirst follows the same rule with the QuestBottle price.
            _deltaT = tValue - _playerStatus.Thirst.Value;
            if (_deltaT > 0)
            {
                cost += _deltaT * _itemsDb.Get("QuestBottle").Cost;
            }
            else
            {
                _deltaT = 0;
            }

            // When both shortfall items are free, onEnough runs without a window.
            if (cost == 0)
            {
                onEnough();
                return;
            }

            //3.ОТКРЫВАЕМ ОКНО
            OpenWindowItemPurchase(false);
        }

        private void OnEnoughDublonsForStatus(int deltaH, int deltaT, Action onEnough)
        {
            // One ChangesData serves both changes: first with deltaH for Hunger, then its Value is
            // set to deltaT for Thirst, both as increments; onEnough runs after both.
            var d = new ChangesData(EffectType.increment, 0, deltaH, string.Empty);
            _characteristicsManager.Change("Hunger", d);
            
            d.Value = deltaT;
            _characteristicsManager.Change("Thirst", d);
            onEnough();
        }

        /// <summary>
        /// Holds the window-opening signals this manager fires, each obtained from
        /// WindowsController for its manager and data type.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<ItemsPurchaseWithVideoManager, ItemsPurchaseWithVideoManager.Data> ItemPurchase;
            public readonly OpenSignal<NewYearItemPurchaseManager, NewYearItemPurchaseManager.Data> NewYearPurchase;
            public readonly OpenSignal<AlertPopupManager, string> Popup;
            public readonly OpenSignal<PurchasePopupManager,PurchasePopupManager.PurchasePopupValue> PurchasePopup;
            public Transitions(WindowsController windows)
            {
                ItemPurchase = windows.Window<ItemsPurchaseWithVideoManager, ItemsPurchaseWithVideoManager.Data>();
                NewYearPurchase = windows.Window<NewYearItemPurchaseManager, NewYearItemPurchaseManager.Data>();
                Popup = windows.Window<AlertPopupManager, string>();
                PurchasePopup = windows.Window<PurchasePopupManager,PurchasePopupManager.PurchasePopupValue>();
            }
        }


        /// <summary>
        /// A request to make sure the listed ingredients are available; OnEnough runs when they
        /// are, or after the shortfall is bought.
        /// </summary>
        public class IngredientData
        {
            public Ingredient[] Ingredients;
            public Action OnEnough;
            public string Placement;
        }

        /// <summary>
        /// A request to make sure hunger is at least HValue and thirst at least TValue, with
        /// OnEnough and Placement used as in IngredientData.
        /// </summary>
        public class StatusData
        {
            public int HValue;
            public int TValue;
            public Action OnEnough;
            public string Placement;
        }
    }
}

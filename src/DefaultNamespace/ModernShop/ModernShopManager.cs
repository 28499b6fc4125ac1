/*
 * Runs the shop panel: builds rubric buttons and grids of purchase cells from shop data, and sends
 * each cell click to a store payment, a rewarded video, a free grant or a superbox window.
 * Attaching the panel pauses the game, and Listen builds rubrics, computes cell widths, wires view
 * callbacks and opens the remembered or requested rubric. Every successful grant ends in
 * OnBuyComplete, which fires dublon signals for dublon rewards and puts every other reward item
 * into mail as a message. The mail rubric lists those messages and moves one into the backpack
 * when there is space. The fields _lastIap, _thing and _succesfulBuy carry state from a click to
 * its completion callback, and a small scroll component closes hint status while the shop scrolls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Market;
using Advertising;
using Advertising.Enums;
using Containers.Models;
using DefaultNamespace.ModernShop.Banners;
using DefaultNamespace.ModernShop.Mail;
using DefaultNamespace.ModernShop.Other;
using Dublons.Signals;
using MainScreen;
using ModernShop;
using ModernShop.Cells;
using ModernShop.Other;
using Other;
using Plugins.Extensions.Acme.Market.Controllers;
using Quests;
using Save;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views.HintStatus;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.ModernShop
{
    /// <summary>
    /// Serves both as the shop panel and as a bank that other code can call through Buy,
    /// GetRewards, GetCost and AddItems.
    /// </summary>
    public class ModernShopManager : IBank, IPanel
    {
        public static bool IsShopMarked;
        /// <summary>
        /// Rubric uid that outside code can set before the shop opens; SetNeedRubric reads it on
        /// the next Listen and empties it, so the request applies to one opening only.
        /// </summary>
        public static string NeedOpenRubric;

        /// <summary>
        /// Goods looked up by market uid in OnCellClick; the constructor replaces this empty list
        /// with a copy of the goods database.
        /// </summary>
        private readonly List<Goods> _myGoods = new List<Goods>();

        private readonly ModernShopView _view;
        private readonly ModernShopData _data;
        private readonly LocalizationManager _localization;
        private readonly IAPsDataBase _iaPsData;
        private readonly Items _itemsData;
        private readonly MailManager _mailManager;
        private readonly AdvertiseShow _advertise;
        private readonly Loading _loading;
        private readonly AddPurchasedItems _addPurchasedItems;
        private readonly Transitions _transitions;
        private readonly AddItemGroup _addItemGroup;
        private readonly BackpackExtender _backpackExtender;
        private readonly DublonSignals _dublonSignals;
        private readonly PauseSettings _pause;
        private readonly AnalyticsManager _analytics;
        private readonly MarketProxy _marketProxy;
        private readonly BlockingTimers _blockingTimers;
        private readonly IDataService _dataService;
        private readonly AdvertiseManager _advertiseManager;
        private readonly SubscriptionManager _subscriptionManager;
        private readonly PlayerManager _player;

        /// <summary>
        /// Position of the rubric to show; it starts at 0 and survives between Listen calls, so the
        /// shop reopens on the last rubric unless NeedOpenRubric overrides it.
        /// </summary>
        private int _lastOpenRubric;
        /// <summary>
        /// Widths handed to every cell's data; ScoreWidthCells sets them during Listen and
        /// SetWidthCells can overwrite them.
        /// </summary>
        private float _smallCellWidth;
        private float _bigCellWidth;
        /// <summary>
        /// Rubric types in data order, filled by CreateRubrics; OpenRubric indexes it, so
        /// CreateRubrics must run before any rubric is opened.
        /// </summary>
        private List<TypeModernShopRubric> _types;
        /// <summary>
        /// IAP of the latest click; OnBuyComplete reads its icon for the purchase popup, including
        /// for free and video grants.
        /// </summary>
        private IAPItem _lastIap;
        /// <summary>
        /// Random item and amount picked while the last RandomSmall cell was built; a FreeThing
        /// click grants exactly this pick.
        /// </summary>
        private ModernShopView.Thing _thing;
        /// <summary>
        /// Data positions of the mail and Free rubrics, or -1 when the data has none; both are set
        /// by CreateRubrics.
        /// </summary>
        private int _indexMailButton = -1;
        private int _indexFreeButton = -1;
        /// <summary>
        /// One-shot callback stored by Buy; OnBuyComplete invokes it after a successful grant and
        /// then clears it.
        /// </summary>
        private Action _succesfulBuy;

        /// <summary>
        /// Stores the injected services; the goods database is not kept, only a copy of its goods.
        /// </summary>
        public ModernShopManager(
            ModernShopView view,
            ModernShopData data,
            LocalizationManager localization,
            IAPsDataBase iaPsData,
            Items itemsData,
            MailManager mailManager,
            AdvertiseShow advertise,
            Loading loading,
            AddPurchasedItems addPurchasedItems,
            Transitions transitions,
            AddItemGroup addItemGroup,
            GoodsDataBase goods,
            BackpackExtender backpackExtender,
            IDataService dataService,
            AdvertiseManager advertiseManager,
            SubscriptionManager subscriptionManager,
            PlayerManager player,
            DublonSignals dublonSignals,
            PauseSettings pause,
            AnalyticsManager analytics,
            MarketProxy marketProxy,
            BlockingTimers blockingTimers
        )
        {
            _view = view;
            _data = data;
            _localization = localization;
            _iaPsData = iaPsData;
            _itemsData = itemsData;
            _mailManager = mailManager;
            _advertise = advertise;
            _loading = loading;
            _addPurchasedItems = addPurchasedItems;
            _transitions = transitions;
            _addItemGroup = addItemGroup;
            _backpackExtender = backpackExtender;
            _dublonSignals = dublonSignals;
            _pause = pause;
            _analytics = analytics;
            _marketProxy = marketProxy;
            _blockingTimers = blockingTimers;
            _dataService = dataService;
            _advertiseManager = advertiseManager;
            _subscriptionManager = subscriptionManager;
            _player = player;

            // ToList builds a new list from goods.All at construction, so OnCellClick searches
            // this snapshot.
            _myGoods = goods.All.ToList();
        }

        /// <summary>
        /// Fixed identifier of this panel.
        /// </summary>
        public string Uid => "RegularIAPs";

        /// <summary>
        /// Shows the view under the given parent and pauses the game; Detach undoes both.
        /// </summary>
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _pause.Fire(true);
        }

        public void Detach()
        {
            _view.Detach();
            // Stops any loading indicator a pending payment started, so it does not stay on screen
            // after the shop closes.
            _loading.Stop();
            _pause.Fire(false);
        }

        /// <summary>
        /// Order matters: CreateRubrics fills _types and _indexMailButton, which SetMailCounter and
        /// OpenRubric need; widths must exist before cells are built; and SetNeedRubric must choose
        /// the rubric before OpenRubric shows it.
        /// </summary>
        public void Listen()
        {
            CreateRubrics();
            SetMailCounter();
            ScoreWidthCells();
            _view.Listen(OnRubricClick, _data.GetRubricNames(), OnPremiumClick);
            SetNeedRubric();
            OpenRubric(_lastOpenRubric);
        }

        private void ScoreWidthCells()
        {
            // The big cell takes half of what is left of the HUD width after subtracting 250 and
            // 38; the small cell is half of a big one minus a 14 gap, so two small cells fit in
            // one big slot. With a width of 1200: big = (1200 - 250 - 38) / 2 = 456, small = (456
            // - 14) / 2 = 221.
            _bigCellWidth = (UIHudInterface.Width - 250f - 38f) / 2f;
            _smallCellWidth = (_bigCellWidth - 14f) / 2f;

            // With a canvas coefficient other than 1 both widths are scaled and trimmed; with 0.8
            // the example gives big 456 * 0.8 - 50 = 314.8 and small 221 * 0.8 - 25 = 151.8.
            if (CanvasHelper.WidthCoef != 1)
            {
                _bigCellWidth = _bigCellWidth * CanvasHelper.WidthCoef - 50f;
                _smallCellWidth = _smallCellWidth * CanvasHelper.WidthCoef - 25f;
            }
        }

        /// <summary>
        /// Listen recomputes the widths, so values set here stay in effect only if this is called
        /// after Listen.
        /// </summary>
        public void SetWidthCells(float big, float small)
        {
            _bigCellWidth = big;
            _smallCellWidth = small;
        }

        private void SetNeedRubric()
        {
            if (!string.IsNullOrEmpty(NeedOpenRubric))
            {
                int lastOpen = _data.GetRubricPosition(NeedOpenRubric);

                // GetRubricPosition returns -1 for an unknown uid; the remembered rubric is then
                // kept, yet the request is still cleared.
                if (lastOpen != -1)
                    _lastOpenRubric = lastOpen;
                NeedOpenRubric = string.Empty;
            }
        }

        private void OnRubricClick(string uid)
        {
            int index = _data.GetRubricPosition(uid);
            OpenRubric(index);
        }

        private void OpenRubric(int index)
        {
            // Rubrics marked Soon ignore clicks and leave the current selection and cells as they
            // are.
            if (_types[index] == TypeModernShopRubric.Soon)
                return;

            // Opening the Free rubric sets a static flag that survives later openings, so
            // SetRubricImprovements stops showing its red mark, and clears the mark at once.
            if (index == _indexFreeButton)
            {
                RedMarkerForModernShopManager.FreeRubricClicked = true;
                _view.SetRedMarkOnRubric(index, false);
            }
            _lastOpenRubric = index;
            _view.SelectRubric(index);
            // Old cells are removed before either kind of content is built, so switching rubrics
            // never mixes cells.
            _view.DestroyCells();

            if (index == _indexMailButton)
            {
                OpenMailRubric();
            }
            else
            {
                OpenRubricWithPurchases(index);
            }
        }

        /// <summary>
        /// Removes the purchase lines, then builds one cell per mail message, passing its position
        /// so a take click can find the message again.
        /// </summary>
        private void OpenMailRubric()
        {
            Debug.Log("this is SPARTA");
            _view.DestroyLines();

            List<MailMessage> mailMessages = _mailManager.GetMessages();

            // With no messages a single empty-mail cell shows the localized text in upper case.
            if (_mailManager.CountMessages() == 0)
            {
                _view.CreateEmptyMailCell(_localization.Get("Mail", "Empty").ToUpper());
            }
            else
            {
                for (int i = 0; i < _mailManager.CountMessages(); i++)
                {
                    Item thirdCard = _itemsData.Get(mailMessages[i].Item);
                    string description = _localization.Get(mailMessages[i].Item, "Name");
                    // The cell is told whether the active scene is named Game.
                    bool inGame = SceneManager.GetActiveScene().name == "Game";
                    _view.CreateMailCell(thirdCard, mailMessages[i].Quantity, description, OnMailTakeClick, i, inGame);
                }
            }
        }

        /// <summary>
        /// Moves the message at this position into the backpack by firing a single-cell item group
        /// with a "from_mail" placement.
        /// </summary>
        private void OnMailTakeClick(int index)
        {
            Debug.Log("Get mail " + index);

            var message = _mailManager.GetMessages()[index];
            var data = new InventoryObserver.Data();

            data.Cells = new Cell[1];
            data.Cells[0] = new Cell();
            data.Cells[0].Set(_itemsData.Get(message.Item), message.Quantity, 0);

            data.ContainerId = "Backpack";
            data.Placement = "from_mail";
            // When the backpack has room, the message is removed and the mail list is rebuilt, so
            // the positions given to the remaining cells match the message list again.
            data.OnSpaceEnough = () =>
            {
                _mailManager.RemoveMessage(index);
                _view.DestroyCells();
                SetMailCounter();
                OpenMailRubric();
            };
            // The buffered path removes the message without rebuilding the view.
            data.BufferedAction = () => { _mailManager.RemoveMessage(index); };

            _addItemGroup.Fire(data);
        }

        /// <summary>
        /// With no lines given, line count, banners and empty lines come from the shop data; given
        /// lines are reused instead, their count sets how many lines are filled, and no banners are
        /// made. Each line holds four slots: small cells take one, Big, OneItem and both superbox
        /// cells take two, and mock cells fill what is left.
        /// </summary>
        public void OpenRubricWithPurchases(int index, GameObject[] lines = null)
        {
            int amountLines;

            if (lines == null)
            {
                amountLines = _data.GetAmountLinesInRubric(index);
                List<ModernShopBannerType> banners = _data.GetBanners(index);
                _view.CreateBanners(banners, OnBannerClick);
                _view.CreateLines(amountLines);
            }
            else
            {
                amountLines = lines.Length;
                _view.RecieveLines(lines);
            }

            for (int line = 0; line < amountLines; line++)
            {
                int sequence = 0;
                List<ModernShopCell> cells = _data.GetCells(index, line);

                for (int i = 0; i < cells.Count; i++)
                {
                    // A cell whose uid is not in the IAP database is logged and skipped; it uses
                    // no slot, so a mock cell fills its place.
                    IAPItem iap = _iaPsData.Get(cells[i].Uid);

                    if (iap == null)
                    {
                        Debug.LogError("не найден uid покупки таблицы Iapdatabase " + cells[i].Uid);
                        continue;
                    }

                    TypeModernShopCell type = cells[i].Type;

                    // The free superbox cell shows only while a superbox quest is active and
                    // sandbox mode is off, and never in the scene with build index 3.
                    if (type == TypeModernShopCell.SuperBoxFree &&
                        (QuestManager.IsNowSuperboxQuestActive == null || SaveGameManager.SandboxEnabled))
                    {
                        continue;
                    }

                    var scene = SceneManager.GetActiveScene();

                    if (scene.buildIndex == 3 && type == TypeModernShopCell.SuperBoxFree)
                    {
                        continue;
                    }

                    // Timer cells are skipped here and use no slot.
                    if (type == TypeModernShopCell.Timer)
                    {
                        continue;
                    }

                    var things = new List<Item>();
                    var quantity = new List<int>();

                    // Builds parallel lists of reward items and amounts; the small cells show the
                    // first reward's icon and the Big and Timer cells get the whole lists.
                    for (int m = 0; m < iap.Rewards.Count; m++)
                    {
                        things.Add(_itemsData.Get(iap.Rewards[m].Product.Uid));
                        quantity.Add(iap.Rewards[m].Amount);
                    }

                    string name = _localization.Get(iap.name_lang_key).ToUpper();
                    // Cells with no text key get an empty description rather than a lookup.
                    string description = string.IsNullOrEmpty(iap.Text) ? string.Empty : _localization.Get(iap.Text);
                    // Advertise IAPs are shown as video offers; the Small and OneItem cells then
                    // get an empty price.
                    bool forVideo = iap.Type == IAPsType.Advertise;
                    TypeRibbon typeRibbon = cells[i].Ribbon;
                    string thing = iap.Icon_id;

                    switch (type)
                    {
                        case TypeModernShopCell.Small:
                            ModernShopSmallCellView smallCell = _view.Create<ModernShopSmallCellView>(line);
                            var smallData = new ModernShopBaseCellView.Data();
                            smallData.Name = name;
                            smallData.Description = description;
                            smallData.Icon = things[0].Icon;
                            smallData.Quantity = quantity;
                            smallData.Price = forVideo ? string.Empty : GetPrice(iap);
                            smallData.TypeRibbon = typeRibbon;
                            smallData.ForVideo = forVideo;
                            smallData.Width = _smallCellWidth;

                            smallCell.MainSet(smallData).Listen(OnCellClick, iap.Uid);
                            sequence++;
                            break;
                        
                        case TypeModernShopCell.SmallFree:
                            ModernShopSmallCellView smallFreeCell = _view.Create<ModernShopSmallCellView>(line);
                            var smallFreeData = new ModernShopBaseCellView.Data();
                            smallFreeData.Name = name;
                            smallFreeData.Description = description;
                            smallFreeData.Icon = things[0].Icon;
                            smallFreeData.Quantity = quantity;
                            smallFreeData.TypeRibbon = typeRibbon;
                            smallFreeData.ForVideo = forVideo;
                            smallFreeData.Width = _smallCellWidth;
                            // Uses the same blocking timer key that OnCellClick sets after a
                            // successful Advertise video.
                            smallFreeData.BlockingTimer = "DublonsForVideo";

                            smallFreeCell.MainSet(smallFreeData).Listen(OnCellClick, iap.Uid);
                            sequence++;
                            break;
                        
                        case TypeModernShopCell.RandomSmall:
                            // Picks the random reward into _thing; the cell itself shows the IAP
                            // icon and is always marked as a video offer, and each rebuild makes a
                            // new pick.
                            GenerateRandomThing(things, quantity);

                            ModernShopSmallCellView randomSmallCell = _view.Create<ModernShopSmallCellView>(line);
                            var randomSmallData = new ModernShopBaseCellView.Data();
                            randomSmallData.Name = name;
                            randomSmallData.Description = description;
                            randomSmallData.Icon = thing;
                            randomSmallData.TypeRibbon = typeRibbon;
                            randomSmallData.ForVideo = true;
                            randomSmallData.Width = _smallCellWidth;

                            randomSmallCell.MainSet(randomSmallData).Listen(OnCellClick, iap.Uid);
                            sequence++;
                            break;
                        
                        case TypeModernShopCell.Big:
                            ModernShopBigCellView bigCell = _view.Create<ModernShopBigCellView>(line);
                            var bigData = new ModernShopBaseCellView.Data();
                            bigData.Name = name;
                            bigData.Description = description;
                            bigData.Items = things;
                            bigData.Quantity = quantity;
                            bigData.Price = GetPrice(iap);
                            bigData.Icon = thing;
                            bigData.TypeRibbon = typeRibbon;
                            bigData.IsCraft = false;
                            bigData.Width = _bigCellWidth;

                            bigCell.MainSet(bigData).Listen(OnCellClick, iap.Uid);
                            // A Big cell fills two of the line's four slots.
                            sequence += 2;
                            break;
                        
                        case TypeModernShopCell.OneItem:
                            ModernShopOneItemCellView oneItemCell = _view.Create<ModernShopOneItemCellView>(line);
                            var oneItemData = new ModernShopBaseCellView.Data();
                            oneItemData.Name = name;
                            oneItemData.Description = description;
                            oneItemData.Price = forVideo ? string.Empty : GetPrice(iap);
                            oneItemData.Icon = thing;
                            oneItemData.TypeRibbon = typeRibbon;
                            oneItemData.Width = _bigCellWidth;
                            oneItemData.ForVideo = forVideo;
                            oneItemData.BlockingTimer = forVideo ? "DublonsForVideo" : string.Empty;

                            oneItemCell.MainSet(oneItemData).Listen(OnCellClick, iap.Uid);
                            sequence += 2;
                            break;
                        
                        case TypeModernShopCell.Timer:
                            ModernShopTimerCellView timerCell = _view.Create<ModernShopTimerCellView>(line);
                            var timerData = new ModernShopBaseCellView.Data();
                            timerData.Name = name;
                            timerData.Description = description;
                            timerData.Items = things;
                            timerData.Quantity = quantity;
                            timerData.TypeRibbon = typeRibbon;
                            timerData.Width = _smallCellWidth;

                            timerCell.MainSet(timerData).Listen(OnCellClick, iap.Uid);
                            // The timer cell is created and then deactivated.
                            _view.DeactivateLast();
                            sequence++;
                            break;
                        
                        case TypeModernShopCell.SuperBox:
                            ModerShopSuperBoxCellView superBoxCell = _view.Create<ModerShopSuperBoxCellView>(line);
                            var superBoxData = new ModernShopBaseCellView.Data();
                            superBoxData.Name = name;
                            superBoxData.Description = description;
                            superBoxData.Icon = thing;
                            superBoxData.TypeRibbon = typeRibbon;
                            superBoxData.Width = _bigCellWidth;

                            superBoxCell.MainSet(superBoxData).Listen(OnCellClick, iap.Uid);
                            sequence += 2;
                            break;
                        
                        case TypeModernShopCell.SuperBoxFree:
                            ModerShopSuperBoxCellView superBoxFreeCell = _view.Create<ModerShopSuperBoxCellView>(line);
                            var superBoxFreeData = new ModernShopBaseCellView.Data();
                            superBoxFreeData.Name = name;
                            superBoxFreeData.Description = description;
                            superBoxFreeData.Icon = thing;
                            superBoxFreeData.TypeRibbon = typeRibbon;
                            // The free superbox cell is marked always open and its click goes to
                            // OnFreeSuperboxClick instead of OnCellClick.
                            superBoxFreeData.IsAlwaysOpen = true;
                            superBoxFreeData.Width = _bigCellWidth;

                            superBoxFreeCell.MainSet(superBoxFreeData).Listen(OnFreeSuperboxClick, iap.Uid);
                            sequence += 2;
                            break;
                    }
                }

                // Pads the line to four slots with small-width mock cells; for one Big and one
                // Small cell, sequence is 3 and one mock cell is added.
                for (int i = sequence; i < 4; i++)
                {
                    ModernShopMockCellView mockCell = _view.Create<ModernShopMockCellView>(line);
                    var mockData = new ModernShopBaseCellView.Data();
                    mockData.Width = _smallCellWidth;

                    mockCell.MainSet(mockData);
                }
            }
        }

        /// <summary>
        /// Unity's integer Random.Range excludes its upper bound, so index runs from 0 to Count - 1
        /// and the amount from 1 up to that reward's quantity; for a quantity of 5 it is 1 to 5.
        /// </summary>
        private void GenerateRandomThing(List<Item> items, List<int> quantity)
        {
            int index = UnityEngine.Random.Range(0, items.Count);
            int number = UnityEngine.Random.Range(1, quantity[index] + 1);

            _thing = new ModernShopView.Thing(items[index], number);
        }

        /// <summary>
        /// The price string comes from the market proxy by IAP uid.
        /// </summary>
        private string GetPrice(IAPItem iap)
        {
            return _marketProxy.Price(iap.Uid);
        }

        /// <summary>
        /// The uid is ignored; the superbox window opens in Go mode.
        /// </summary>
        private void OnFreeSuperboxClick(string uid)
        {
            _transitions.SuperBoxWindow.Fire(
                new SuperboxManager.SuperboxWindowValue(SuperboxManager.TypeSuperbox.Go)
            );
        }

        /// <summary>
        /// Entry point for other code: stores the success callback, then follows the same path as a
        /// cell click.
        /// </summary>
        public void Buy(string marketUid, Action onSuccesful = null)
        {
            _succesfulBuy = onSuccesful;
            OnCellClick(marketUid);
        }

        public void OnCellClick(string marketUid)
        {
            // Both lookups use the market uid; the branch is chosen by the IAP type, not by the
            // goods.
            Goods goods = _myGoods.Find(x => x.Uid == marketUid);
            _lastIap = _iaPsData.Get(marketUid);

            switch (_lastIap.Type)
            {
                case IAPsType.Payment:
                    Debug.Log("[Raft] now buy " + goods.Uid);

                    // The loading indicator runs only when there is internet, but the purchase is
                    // requested either way; a successful store purchase reaches OnBuyComplete with
                    // ad disabling on.
                    if (!AdvertiseShow.NoInternet())
                    {
                        if (_loading != null)
                            _loading.Run();
                    }

                    _marketProxy.Buy(goods, (x, y) => { OnBuyComplete(x, true, y); });
                    break;

                case IAPsType.Advertise:
                    // Only a successful video grants the goods, and then the DublonsForVideo
                    // blocking timer is set with 10.
                    _advertise.ShowVideo("shop", res =>
                    {
                        if (res != Result.Success)
                            return;

                        OnVideoComplete(Result.Success, goods);
                        _blockingTimers.Set("DublonsForVideo", 10, true);
                    }, "DublonsForVideo");
                    break;

                case IAPsType.Free:
                    ForFreeDublons(goods);
                    // Grants right away and saves an end time 30 minutes ahead in ticks: 30 * 60
                    // seconds * 10,000,000 ticks per second = 18,000,000,000 ticks added to the
                    // local current time.
                    long endTicks = DateTime.Now.Ticks + (30 * 60 * 10000000L);
                    _dataService.SetLong("EndTimer.FreeDublons", endTicks);

                    break;

                case IAPsType.FreeThing:
                    // Builds one-off goods whose only reward is the item and amount in _thing, so
                    // the grant matches the last RandomSmall pick.
                    goods = new Goods(string.Empty, 0, true, new[]
                    {
                        new Valuable
                        {
                            Product = new Product(_thing.Item.Uid.Uid),
                            Amount = _thing.Quantity
                        }
                    });

                    // Asks for confirmation first; the video plays only after Yes.
                    ForVideo(goods, "ResourcesForVideo");
                    break;

                // Opens the superbox window in Ordinary mode; nothing is granted here.
                case IAPsType.SuperBox:
                    _transitions.SuperBoxWindow.Fire(
                        new SuperboxManager.SuperboxWindowValue(SuperboxManager.TypeSuperbox.Ordinary)
                    );
                    break;
            }
        }

        private void OnAppWall(int dublons)
        {
            _analytics.Event("ad.appwall.coins.get");
            _dublonSignals.DublonAdd.Fire(dublons, "AppWall");
        }

        /// <summary>
        /// Grants without disabling ads, then opens the purchase-done window after OnBuyComplete
        /// has fired its own popup.
        /// </summary>
        private void ForFreeDublons(Goods goods)
        {
            OnBuyComplete(goods, false, Response.Success);
            _transitions.PurchaseDone.Fire(goods);
        }

        /// <summary>
        /// Shows a yes/no popup keyed by the placement; Yes starts the video for the same goods and
        /// placement.
        /// </summary>
        private void ForVideo(Goods goods, string place)
        {
            YesNoPopupManager.Data data = new YesNoPopupManager.Data
            {
                Uid = place,
                OnYes = () => { OnVideoOk(goods, place); }
            };

            _transitions.YesNo.Fire(data);
        }

        private void OnVideoOk(Goods goods, string place)
        {
            _advertise.ShowVideo("shop", result => { OnVideoComplete(result, goods); }, place);
        }

        /// <summary>
        /// Failed or skipped videos grant nothing.
        /// </summary>
        private void OnVideoComplete(Result result, Goods goods)
        {
            if (result != Result.Success)
                return;

            OnBuyComplete(goods, false, Response.Success);
        }

        private void OnSubscriptionComplete(Subscription subscription, Response response)
        {
            if (response != Response.Success)
            {
                OnBuyFail();
                return;
            }

            D.Log("[Unity] [ModernShopManager] OnBuyComplete : подписано! " + subscription.Uid);

            _loading.Stop();
            _advertise.DisableAdvertise();
        }

        /// <summary>
        /// Failure only stops loading through OnBuyFail. On success it stops loading, runs and
        /// clears the Buy callback, copies the rewards into an exchange, and disables ads if asked.
        /// Dublons are added once here by AddDublonsOnGameOver and stripped before AddItems, so
        /// AddItems never adds them a second time. Rewards of Dublon 100 and Wood 5 fire 100
        /// dublons, put one Wood message in mail and show a popup with the wood icon and 5.
        /// </summary>
        private void OnBuyComplete(Goods goods, bool isAdvertiseDisable, Response response)
        {
            if (response != Response.Success)
            {
                OnBuyFail();
                return;
            }

            D.Log("[Unity] [ModernShopManager] OnBuyComplete : куплено! " + goods.Uid);

            _loading.Stop();

            _succesfulBuy?.Invoke();
            _succesfulBuy = null;

            InventoryObserver.ItemsExchange purchased = new InventoryObserver.ItemsExchange();

            for (int j = 0; j < goods.Reward.Length; j++)
            {
                purchased.Put(goods.Reward[j].Product.Uid, goods.Reward[j].Amount);
            }

            if (isAdvertiseDisable)
            {
                _advertise.DisableAdvertise();
            }

            AddDublonsOnGameOver(goods);

            InventoryObserver.ItemsExchange changed = RemoveDublonsFromData(purchased);

            // Rewards made only of dublons show the IAP icon popup and go no further.
            if (changed.Items.Count == 0)
            {
                _transitions.PurchasePopup.Fire(
                    new PurchasePopupManager.PurchasePopupValue(true, true, _lastIap.Icon_id)
                );
                return;
            }

            AddItems(changed);

            if (changed.Items != null && changed.Items.Count > 0 && _lastIap != null)
            {
                // One item shows its own icon and amount; several items show the IAP icon.
                if (changed.Items.Count == 1)
                {
                    _transitions.PurchasePopup.Fire(new PurchasePopupManager.PurchasePopupValue(false, false,
                        _itemsData.Get(changed.Items[0]).Icon, false, changed.Quantity[0]));
                }
                else
                {
                    _transitions.PurchasePopup.Fire(new PurchasePopupManager.PurchasePopupValue(false,
                        changed.Items.Count != 1, _lastIap.Icon_id));
                }
            }
        }

        /// <summary>
        /// Each dublon reward fires a dublon add and disables ads, even for free and video grants.
        /// </summary>
        private void AddDublonsOnGameOver(Goods obj)
        {
            foreach (var valuable in obj.Reward)
            {
                if (valuable.Product.Uid.Equals("Dublon"))
                {
                    _dublonSignals.DublonAdd.Fire(valuable.Amount, "gameover.purchase");
                    _advertise.DisableAdvertise();
                }
            }
        }

        /// <summary>
        /// Removes dublon entries from the parallel item and amount lists in place and returns the
        /// same object. Positions are collected first and removed from the end so earlier removals
        /// do not shift later ones: [Dublon, Wood, Dublon] gives positions 0 and 2, removing 2 and
        /// then 0 leaves [Wood].
        /// </summary>
        private InventoryObserver.ItemsExchange RemoveDublonsFromData(InventoryObserver.ItemsExchange data)
        {
            List<int> indexes = new List<int>();

            for (int i = 0; i < data.Items.Count; i++)
            {
                if (data.Items[i] == "Dublon")
                {
                    indexes.Add(i);
                }
            }

            for (int i = indexes.Count - 1; i >= 0; i--)
            {
                data.Items.RemoveAt(indexes[i]);
                data.Quantity.RemoveAt(indexes[i]);
            }

            return data;
        }

        /// <summary>
        /// Fires a dublon add for each dublon entry, then turns every other entry into a mail
        /// message, so purchased items reach the player only through the mail rubric; the mail
        /// counter is refreshed at the end.
        /// </summary>
        public void AddItems(InventoryObserver.ItemsExchange data)
        {
            for (int i = 0; i < data.Items.Count; i++)
            {
                if (data.Items[i].Equals("Dublon"))
                {
                    _dublonSignals.DublonAdd.Fire(data.Quantity[i], "purchase");
                }
            }

            data = RemoveDublonsFromData(data);

            for (int i = 0; i < data.Items.Count; i++)
            {
                MailMessage message = new MailMessage(data.Items[i], data.Quantity[i]);
                _mailManager.PutMessage(message);
            }

            SetMailCounter();
        }

        /// <summary>
        /// Stops loading and shows nothing to the player.
        /// </summary>
        private void OnBuyFail()
        {
            Debug.Log("облом покупки");
            _loading.Stop();
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        /// <summary>
        /// Rebuilds the rubric buttons from the parallel name, icon and type lists. ShopInCraft
        /// rubrics get no button; every stored index, and every index passed to the view, is the
        /// rubric's position in the data lists, the same value GetRubricPosition returns.
        /// </summary>
        private void CreateRubrics()
        {
            DestroyRubrics();
            List<string> names = _data.GetRubricNames();
            List<string> icons = _data.GetRubricIcons();
            _types = _data.GetRubricTypes();

            for (int i = 0; i < names.Count; i++)
            {
                if (_types[i] == TypeModernShopRubric.ShopInCraft)
                    continue;
                
                string name = _localization.Get("Rubric", names[i]).ToUpper();
                _view.CreateRubricButton(name, icons[i]);

                if (_types[i] == TypeModernShopRubric.Mail)
                {
                    _indexMailButton = i;
                }

                // The Free rubric is found by its name, the mail rubric by its type.
                if (names[i] == "Free")
                {
                    _indexFreeButton = i;
                }

                SetRubricImprovements(i, names[i]);

                if (_types[i] == TypeModernShopRubric.Soon)
                {
                    _view.SetRubricSoon(i, _localization.Get("Rubric", "Soon").ToUpper());
                }
            }
        }

        /// <summary>
        /// Extra styling keyed by rubric name; Free shows a red mark only while a superbox quest is
        /// active and the rubric has not been opened yet.
        /// </summary>
        private void SetRubricImprovements(int index, string name)
        {
            switch (name)
            {
                case "Best":
                    _view.SetRubricLines(index, false, true);
                    break;

                case "Mail":
                    _view.SetRubricLines(index, true);
                    break;

                case "Free":
                    _view.SetRedMarkOnRubric(index,
                        QuestManager.IsNowSuperboxQuestActive != null && !RedMarkerForModernShopManager.FreeRubricClicked);
                    break;
            }
        }

        /// <summary>
        /// Does nothing when there is no mail rubric; otherwise shows the current message count on
        /// its button.
        /// </summary>
        private void SetMailCounter()
        {
            if (_indexMailButton == -1)
                return;

            _view.SetMailCounter(_indexMailButton, _mailManager.CountMessages());
        }

        /// <summary>
        /// Without internet an alert with the NoInternet key opens instead of the premium window.
        /// </summary>
        private void OnPremiumClick()
        {
            if (AdvertiseShow.NoInternet())
            {
                _transitions.Alert.Fire("NoInternet");
            }
            else
            {
                _transitions.PremiumWindow.Fire();
            }
        }

        /// <summary>
        /// Only the Advertise banner reacts, by opening premium; other banner types do nothing.
        /// </summary>
        private void OnBannerClick(ModernShopBannerType type)
        {
            switch (type)
            {
                case ModernShopBannerType.Advertise:
                    OnPremiumClick();
                    break;
            }
        }

        private void DestroyRubrics()
        {
            _view.DestroyRubricButtons();
        }

        /// <summary>
        /// Returns an empty list for an unknown uid, otherwise one item and amount pair per IAP
        /// reward.
        /// </summary>
        public List<ModernShopView.Thing> GetRewards(string marketUid)
        {
            List<ModernShopView.Thing> things = new List<ModernShopView.Thing>();
            IAPItem iap = _iaPsData.Get(marketUid);

            if (iap == null)
                return things;

            for (int m = 0; m < iap.Rewards.Count; m++)
            {
                things.Add(new ModernShopView.Thing(_itemsData.Get(iap.Rewards[m].Product.Uid),
                    iap.Rewards[m].Amount));
            }

            return things;
        }

        public string GetCost(string marketUid)
        {
            return _marketProxy.Price(marketUid);
        }

        /// <summary>
        /// Holds the window-opening signals this manager fires, each one taken from the windows
        /// controller for one window type and its argument type.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNo;
            public readonly OpenSignal<PurchaseDonePopupManager, Goods> PurchaseDone;
            public readonly OpenSignal<SuperboxManager, SuperboxManager.SuperboxWindowValue> SuperBoxWindow;
            public readonly OpenSignal<PurchasePopupManager, PurchasePopupManager.PurchasePopupValue> PurchasePopup;
            public readonly OpenSignal<PremiumForShopManager> PremiumWindow;
            public readonly OpenSignal<AlertAttentionPopupManager, string> Alert;

            public Transitions(
                WindowsController windows
            )
            {
                YesNo = windows.Window<YesNoPopupManager, YesNoPopupManager.Data>();
                PurchaseDone = windows.Window<PurchaseDonePopupManager, Goods>();
                SuperBoxWindow = windows.Window<SuperboxManager, SuperboxManager.SuperboxWindowValue>();
                PurchasePopup = windows.Window<PurchasePopupManager, PurchasePopupManager.PurchasePopupValue>();
                PremiumWindow = windows.Window<PremiumForShopManager>();
                Alert = windows.Window<AlertAttentionPopupManager, string>();
            }
        }
    }

    /// <summary>
    /// Closes the hint status whenever the shop scrolls; the scroll vector is ignored, and a
    /// missing injection just skips the call.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ModernShopScrollRect : MonoBehaviour
    {
        [Inject]
        private HintStatusManager _hintStatus;

        public void OnScroll(Vector2 len)
        {
            if (_hintStatus == null)
                return;

            _hintStatus.Close();
        }
    }
}

/*
 * Registers the game's UI windows, panels, HUD pieces, shop cells and a few world objects with a
 * Zenject container, using prefab references assigned on a ScriptableObject asset. InstallBindings
 * first binds the modern-shop cell prefabs as plain instances. It then passes each window or panel
 * to one of two helpers, BindControllWindow or BindInterfaceWindow, and finally binds several
 * gameplay objects directly. Each direct binding creates one shared instance from its prefab,
 * except Sun, which is looked up in the scene. The inspector headers only group fields;
 * InstallBindings alone decides how each field is bound.
 */
using Construct.Model;
using DamageSystem.HealthBar;
using DefaultNamespace;
using DefaultNamespace.ModernShop;
using DefaultNamespace.NewYear;
using DefaultNamespace.NewYear.InfoPop;
using DefaultNamespace.NewYear.Popup;
using DefaultNamespace.Survival.Days;
using DefaultNamespace.TimeOffers;
using EnemyNotificationSystem.Static;
using InteractableInterface.View;
using InteractionObjects.LongUnlock;
using InteractionObjects.Windows.View;
using ModernShop.Cells;
using Other;
using Plugins.Extensions.CrossPromoModule.CrossPromoWindow;
using Quests.UI;
using RateUs;
using Stories.Views;
using Survival.Controllers;
using Survival.Controllers.Processes.Windows.BuyMore;
using Survival.Controllers.Windows.NeedMore;
using Survival.Drawers;
using Survival.Islands.View;
using Survival.Islands.View.Windows.View;
using Survival.Map;
using Survival.Scales.UI;
using Survival.SpecialOfferModul;
using Survival.Views;
using Survival.Views.HintStatus;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Widgets;
using Zenject;
using UnityEngine;
using MainScreen;
using Markers;

namespace Installers
{
    /// <summary>
    /// CreateAssetMenu adds a Survival/Settings entry to Unity's Create menu, so this installer
    /// exists as an asset with the default file name PrefabsInstaller, and its serialized fields
    /// are filled in on that asset.
    /// </summary>
    [CreateAssetMenu(menuName = "Survival/Settings", fileName = "PrefabsInstaller")]
    public class PrefabsInstaller : BaseViewInstaller
    {
        #region Windows

        /// <summary>
        /// Fields are grouped under inspector headers only. A field in this Windows group may still
        /// go through BindControllWindow rather than BindInterfaceWindow, as the HUD panel does.
        /// </summary>
        [Header("Windows")]
        [SerializeField] private HudPanelView _hudPanel;
        [SerializeField] private UIBackpackView _backpack;
        [SerializeField] private UICraftingView _crafting;
        /// <summary>
        /// With no access modifier this field is still private by C# default; SerializeField alone
        /// exposes it to the inspector, as with the two icon panels further down.
        /// </summary>
        [SerializeField] UICraftUpgradableView _craftUpgradable;
        [SerializeField] private UIHudQuestPanel _questPanel;
        [SerializeField] private UINewQuestsPanel _newQuestPanel;
        [SerializeField] private UIUpdatesAnnounceView _updatesAnounce;
        [SerializeField] private UIPrivacyUpdateView _privacyUpdate;
        [SerializeField] private CrossPromoWindowView _crossPromo;
        [SerializeField] private UIHudMarkerView _hudMarker;
        [SerializeField] private UIHealthBarView _healthBar;
        [SerializeField] private UIPauseView _pause;
        [SerializeField] private UIThirstHungerAlertView _thirstHungerAlert;
        [SerializeField] private UIHpAlertView _hpAlertView;
        [SerializeField] private UIAlertPopup _alertPopup;
        [SerializeField] private UIVideoUnavailablePopup _videoUnavailable;
        [SerializeField] private UIItemFindOnMapPopup _itemFindOnMapPopup;
        [SerializeField] private UIGoToStatusStoragePopup _goToStatusStoragePopup;
        [SerializeField] private PurchaseDonePopup _purchasePopup;
        [SerializeField] private YesNoPopup _yesNoPopup;
        [SerializeField] private RateUsWindowView _rateUsWindowView;
        [SerializeField] private UIConstructionUpgradePopup _constructionUpgradePopup;
        /// <summary>
        /// The items, items-with-video and new-year purchase views, the construction upgrade popup
        /// and the video-for-dublons window all go through BindControllWindow, unlike the
        /// purchase-done popup above them.
        /// </summary>
        [SerializeField] private UIItemsPurchasePopup _itemsPurchasePopup;
        [SerializeField] private UIItemPurchseWithVideoPopup _itemsPurchaseWithVideoPopup;
        [SerializeField] private NewYearItemPurchaseView _newYearItemPurchase;
        [SerializeField] private UIVideoForDublons _videoForDublons;
        [SerializeField] private SpeedUpPopup _speedUpPopup;
        [SerializeField] private ChangeNamePopup _changeNamePopup;
        [SerializeField] private UINotEnoughSpacePopup _notEnoughSpacePopup;        
        [SerializeField] private UIStaticENSPanel _staticEnsPanel;
        [SerializeField] private UIAlertAttentionPopup _alertAttentionPopup;
        [SerializeField] private UIBackToRaftPopup _backToRaftPopup;
        [SerializeField] private UIExitFromGameView _exitFromGame;        
        [SerializeField] private UIDoubleRewardView _doubleRewardView;
        [SerializeField] private UIDublonChestOpenView _dublonChestOpen;
        [SerializeField] private UIArmyBoxOpenView _armyBoxOpen;
        [SerializeField] private UIMainBoxOpenView _mainBoxOpen;
        [SerializeField] private UILotteryBoxWindow _lotteryBox;
        [SerializeField] private UIMainBoxPrizeOpen _mainBoxPrizeOpen;
        [SerializeField] private StorieWindowView _storieWindow;
        [SerializeField] private UIBackpackInfoPanel _backpackInfoPanel;
        [SerializeField] private NeedMoreProcessesView _needMoreProcesses;
        /// <summary>
        /// NeedMoreProcessesView2 is a separate type from NeedMoreProcessesView, so each gets its
        /// own registration. Both go through BindControllWindow, together with the story window and
        /// BuyMoreView.
        /// </summary>
        [SerializeField] private NeedMoreProcessesView2 _needMoreProcesses2;
        [SerializeField] private BuyMoreView _buyMoreView;
        [SerializeField] private UIBankView _bankView;
		[SerializeField] private UIQuestsView _questsView;
		[SerializeField] private UISpecialOffer _specialOffer;
		[SerializeField] private NewYearWindowView _newYearWindow;
		[SerializeField] private NewYearInfoWindowView _newYearInfoWindow;
		/// <summary>
		/// Bound near the end of InstallBindings with BindControllWindow, right after the no-ads
		/// info window.
		/// </summary>
		[SerializeField] private HintStatusView _hintStatusView;
        [SerializeField] private DaysView _daysView;
        [SerializeField] private SuperboxWindow _superbox;
        [SerializeField] private SuperboxWindowReceivePrize _superboxWindowReceivePrize;
        [SerializeField] private SandboxWindow _sandboxWindow;
        [SerializeField] private LongUnlockDonePopupWindow _longUnlockDone;
        [SerializeField] private PremiumWindowForShop _premiumForShop;

        #endregion

        #region Player Interface

        [Header(" Player Interface ")]
        [SerializeField] private UIHudControlsPanel _hudControls;
        [SerializeField] private UIHudDamagePanel _hudDamage;
        [SerializeField] private UIHudBeltPanel _hudBelt;
        /// <summary>
        /// These four HUD pieces use different helpers: controls, damage and belt go through
        /// BindControllWindow, while the status bar goes through BindInterfaceWindow next to the
        /// health bar.
        /// </summary>
        [SerializeField] private UIHudStatusBar _statusHealthBar;

        #endregion

        #region Panels

        [Header("Panels")]
        
        [SerializeField] private UIUnknownContainer _uiUnknownContainer;                
        
        [SerializeField] private UIInventoryPanelExtendable _inventoryExtendable;
        [SerializeField] private UIChestPanelExtendable _chestExtendable;

        [SerializeField] private UIDragItem _dragItem;

        [SerializeField] private UIDropContainerPanel _dropContainer;
        [SerializeField] private UIDropContainerClosedPanel _dropContainerClosed;            

        [SerializeField] private UIManufacturePanel _manufacture;        

        [SerializeField] private UIStationBonfirePanel _stationBonfire;
        [SerializeField] private UIStationUpgradablePanel _stationUpgradable;             
                        
        [SerializeField] private UIStatusStoragePanel _statusStorage;
        [SerializeField] private UIUpgradeStationPanel _upgradePanel;
        
        /// <summary>
        /// This popup is a different type from the UIVideoForDublons window in the Windows group;
        /// that window goes through BindControllWindow, while this one uses BindInterfaceWindow.
        /// </summary>
        [SerializeField] private VideoOrDublonsPopup _videoOrDublonsPopup;
        
        
        [SerializeField] private UIFabricPanel _fabric;
        
        [SerializeField] private UICollectorPanel _collector;

        [SerializeField] private UIRecipesPanel _recipes;        
        [SerializeField] private UIRecipesUpgradablePanel _recipesUpgradable;

        [SerializeField] private UICraftRecipesStudiedPanel _craftRecipesStudied;
        [SerializeField] private UICraftInfoPanel _craftInfo;
        [SerializeField] private UICraftStudiedInfoPanel _craftStudiedInfo;
        [SerializeField] private UIInventoryInfoPanelNEW _inventoryInfoNEW;

        [SerializeField] private UIChristmasPanel _christmas;
        [SerializeField] private UIConsoleView _console;
        
        [SerializeField] private UIRegularIAPsPanel _regularIaPsPanel;
        [SerializeField] private ModernShopView _modernShop;
        [SerializeField] private UIPurchasePopup _uiPurchasePopup;
        
        [SerializeField] SpecialOfferIconPanel _specialOfferIcon;
        [SerializeField] TimeOfferIconPanel _timeOfferIconPanel;
        
        [SerializeField] private UIInfoWindowNoAdv _infoWindowNoAdv;

        /// <summary>
        /// UINewHudQuestPanel is a different type from the UIHudQuestPanel field in the Windows
        /// group. This one goes through BindControllWindow, and the other goes through
        /// BindInterfaceWindow.
        /// </summary>
        [SerializeField] private UINewHudQuestPanel _hudQuestPanel;
        
        [SerializeField] private UILongUnlockPanel _longUnlockPanel;
        [SerializeField] private UiEffectPanel _uiEffectPanel;

        #endregion        
        
        #region Environment

        [Header("Environment")]
        [SerializeField] private Sun _sun;

        #endregion

        #region Other

        /// <summary>
        /// From this group, only the fishing bobber, shading and level-up views go through
        /// BindInterfaceWindow. Hook, fishing, interactable view, selector, wood chop, boat and
        /// opening are bound directly at the end of InstallBindings.
        /// </summary>
        [Header("Other")] 
        [SerializeField] private HookDrawer _hook;
        [SerializeField] private FishingDrawer _fishing;
        [SerializeField] private UIFishingBobber _fishingBobber;
        [SerializeField] private InteractableView _interactableView;
        [SerializeField] private InteractableSelecterInventory _inventorySelecter;
        [SerializeField] private WoodChop _woodChop;
        [SerializeField] private Boat _boat;
        [SerializeField] private Shading _shading;
        [SerializeField] private Opening _opening;
        [SerializeField] private LevelUp _levelUp;

        #endregion
        
        #region Map

        [Header("Map")]
        [SerializeField] private LocationsView _locationsView;
        /// <summary>
        /// The map is bound through BindInterfaceWindow in the first window block, apart from the
        /// other two Map fields, which are bound after the backpack info panel.
        /// </summary>
        [SerializeField] private MapView _map;
        [SerializeField] private UIRewardView _rewardView;
        
        #endregion

        #region Island Windows

        [Header("Island Windows")]
        [SerializeField] private NoBoatWindow _noBoatWindow;
        [SerializeField] private NeedWaterFoodWindow _needWaterFoodWindow;
        [SerializeField] private SwimToIslandWindow _swimToIslandWindow;
        [SerializeField] private SwimIslandWindow _swimIslandWindow;
        [SerializeField] private IslandConditionsView _islandConditions;

        #endregion
        
        #region Modern Shop

        [Header("Modern Shop Cells")]
        
        [SerializeField] private ModernShopBigCellView _bigCell;
        [SerializeField] private ModernShopSmallCellView _smallCell;
        [SerializeField] private ModernShopOneItemCellView _oneItemCell;
        [SerializeField] private ModernShopTimerCellView _timerCell;        
        [SerializeField] private ModernShopAppwallCellView _appwallCell;
        [SerializeField] private ModerShopSuperBoxCellView _superBoxCell;        
        [SerializeField] private ModernShopMockCellView _mockCell;
        /// <summary>
        /// The type is written with its namespace because the file has no using for Repair. It is
        /// bound among the panels through BindInterfaceWindow, not with the shop cells.
        /// </summary>
        [SerializeField] private Repair.RepairPanelView _repairPanel;

        #endregion
        
        #region Install

        /// <summary>
        /// Zenject calls this while the container is being set up. Each serialized view gets one
        /// registration call here. Adding a view means adding a field and one helper call; a field
        /// with no call is not registered by this method.
        /// </summary>
        public override void InstallBindings()
        {
            // Cell prefabs are registered before any window, and they use BindInstance rather than
            // the window helpers.
            BindModernShopCells();

            // BindControllWindow and BindInterfaceWindow are helpers called on this installer. The
            // choice is made per line and is not tied to the field's inspector group, so switching
            // a view from one helper to the other changes how it is registered.
            this.BindControllWindow(_hudPanel);

            this.BindControllWindow(_hudControls);
            this.BindControllWindow(_hudDamage);
            this.BindControllWindow(_hudBelt);
            this.BindControllWindow(_hudQuestPanel);
            this.BindInterfaceWindow(_updatesAnounce);
            this.BindInterfaceWindow(_privacyUpdate);
            this.BindInterfaceWindow(_crossPromo);
            this.BindInterfaceWindow(_questPanel);
            this.BindInterfaceWindow(_newQuestPanel);
            this.BindInterfaceWindow(_hudMarker);
            this.BindInterfaceWindow(_map);
            this.BindInterfaceWindow(_doubleRewardView);
            this.BindInterfaceWindow(_crafting);
            this.BindInterfaceWindow(_craftUpgradable);
            this.BindInterfaceWindow(_backpack);
            this.BindInterfaceWindow(_pause);
            this.BindInterfaceWindow(_thirstHungerAlert);
            this.BindInterfaceWindow(_hpAlertView);
            this.BindInterfaceWindow(_alertPopup);
            this.BindInterfaceWindow(_videoUnavailable);
            this.BindInterfaceWindow(_itemFindOnMapPopup);
            this.BindInterfaceWindow(_goToStatusStoragePopup);
            this.BindInterfaceWindow(_purchasePopup);
            this.BindControllWindow(_constructionUpgradePopup);
            this.BindInterfaceWindow(_yesNoPopup);
            this.BindInterfaceWindow(_rateUsWindowView);
            this.BindControllWindow(_itemsPurchasePopup);
            this.BindControllWindow(_itemsPurchaseWithVideoPopup);
            this.BindControllWindow(_newYearItemPurchase);
            this.BindControllWindow(_videoForDublons);
            this.BindInterfaceWindow(_speedUpPopup);
            this.BindInterfaceWindow(_changeNamePopup);
            this.BindInterfaceWindow(_notEnoughSpacePopup);
            this.BindInterfaceWindow(_staticEnsPanel);
            this.BindInterfaceWindow(_daysView);
            this.BindInterfaceWindow(_superbox);
            this.BindInterfaceWindow(_superboxWindowReceivePrize);
            this.BindInterfaceWindow(_sandboxWindow);
            this.BindInterfaceWindow(_longUnlockDone);
            this.BindInterfaceWindow(_premiumForShop);
            this.BindInterfaceWindow(_alertAttentionPopup);
            this.BindControllWindow(_storieWindow);
            this.BindControllWindow(_needMoreProcesses);
            this.BindControllWindow(_needMoreProcesses2);
            this.BindControllWindow(_buyMoreView);
            this.BindInterfaceWindow(_bankView);
            this.BindInterfaceWindow(_questsView);
            
            
            // From here to the purchase popup, every call uses BindInterfaceWindow except the two
            // recipe-related panels, _recipesUpgradable and _craftRecipesStudied.
            this.BindInterfaceWindow(_uiUnknownContainer);
            this.BindInterfaceWindow(_inventoryExtendable);
            this.BindInterfaceWindow(_chestExtendable);
            this.BindInterfaceWindow(_dragItem);
            this.BindInterfaceWindow(_dropContainer);
            this.BindInterfaceWindow(_dropContainerClosed);
            this.BindInterfaceWindow(_manufacture);
            this.BindInterfaceWindow(_stationBonfire);
            this.BindInterfaceWindow(_stationUpgradable);            
            this.BindInterfaceWindow(_statusStorage);
            this.BindInterfaceWindow(_upgradePanel);
            this.BindInterfaceWindow(_videoOrDublonsPopup);
            this.BindInterfaceWindow(_repairPanel);
            
            this.BindInterfaceWindow(_collector);
            this.BindInterfaceWindow(_fabric);            
            this.BindInterfaceWindow(_longUnlockPanel);
            this.BindInterfaceWindow(_uiEffectPanel);
            
            this.BindInterfaceWindow(_recipes);
            this.BindControllWindow(_recipesUpgradable);
            this.BindControllWindow(_craftRecipesStudied);
            this.BindInterfaceWindow(_craftInfo);
            this.BindInterfaceWindow(_craftStudiedInfo);
            this.BindInterfaceWindow(_inventoryInfoNEW);
            
            this.BindInterfaceWindow(_christmas);
            this.BindInterfaceWindow(_dublonChestOpen);
            this.BindInterfaceWindow(_armyBoxOpen);
            this.BindInterfaceWindow(_mainBoxOpen);
            this.BindInterfaceWindow(_lotteryBox);
            this.BindInterfaceWindow(_mainBoxPrizeOpen);
            this.BindInterfaceWindow(_regularIaPsPanel);
            this.BindInterfaceWindow(_modernShop);
            this.BindInterfaceWindow(_uiPurchasePopup);            

            this.BindInterfaceWindow(_fishingBobber);
            
            // Both health displays are registered together: the HUD status bar from the
            // player-interface group and the health bar from the Windows group.
            this.BindInterfaceWindow(_statusHealthBar);
            this.BindInterfaceWindow(_healthBar);
            this.BindInterfaceWindow(_console);
            
            this.BindInterfaceWindow(_backpackInfoPanel);
            
            this.BindInterfaceWindow(_locationsView);
            this.BindInterfaceWindow(_rewardView);
            
            this.BindInterfaceWindow(_backToRaftPopup);
            this.BindInterfaceWindow(_exitFromGame);
            
            this.BindInterfaceWindow(_noBoatWindow);
            this.BindInterfaceWindow(_needWaterFoodWindow);
            this.BindInterfaceWindow(_swimToIslandWindow);
            this.BindInterfaceWindow(_swimIslandWindow);
            this.BindInterfaceWindow(_islandConditions);
            this.BindInterfaceWindow(_specialOffer);
            
            this.BindInterfaceWindow(_newYearWindow);
            this.BindInterfaceWindow(_newYearInfoWindow);
            this.BindInterfaceWindow(_specialOfferIcon);
            this.BindInterfaceWindow(_timeOfferIconPanel);
            
            this.BindInterfaceWindow(_infoWindowNoAdv);
            this.BindControllWindow(_hintStatusView);
            this.BindInterfaceWindow(_levelUp);

            // FromComponentInNewPrefab instantiates the assigned prefab and injects its
            // InteractableView component. AsSingle makes that one instance shared by every
            // consumer, and without NonLazy it is created on first resolve. The same holds for the
            // other direct prefab bindings below.
            Container.Bind<InteractableView>().FromComponentInNewPrefab(_interactableView).AsSingle();
            Container.Bind<WoodChop>().FromComponentInNewPrefab(_woodChop).AsSingle();
            Container.Bind<Boat>().FromComponentInNewPrefab(_boat).AsSingle();
            // Shading sits among the direct bindings, but it is handed to BindInterfaceWindow like
            // the UI views.
            this.BindInterfaceWindow(_shading);
            Container.Bind<InteractableSelecterInventory>().FromComponentInNewPrefab(_inventorySelecter).AsSingle();
            Container.Bind<HookDrawer>().FromComponentInNewPrefab(_hook).AsSingle();
            Container.Bind<FishingDrawer>().FromComponentInNewPrefab(_fishing).AsSingle();
            // Sun is not built from a prefab: Zenject searches the loaded scene for an existing
            // Sun component. NonLazy makes that lookup happen when the container starts rather
            // than on first injection, so a Sun must already be present in the scene.
            Container.Bind<Sun>().FromComponentInHierarchy().AsSingle().NonLazy();
            // BindInterfacesAndSelfTo registers Opening under its own type and under every
            // interface it implements. Any Zenject lifecycle interface it implements, such as
            // IInitializable, is therefore also picked up by the container.
            Container.BindInterfacesAndSelfTo<Opening>().FromComponentInNewPrefab(_opening).AsSingle();            
        }

        #endregion
        
        #region Private

        /// <summary>
        /// Binds each shop cell reference as is with BindInstance, without instantiating it, so
        /// consumers receive the prefab reference itself, keyed by the field's concrete type.
        /// </summary>
        private void BindModernShopCells()
        {
            Container.BindInstance(_bigCell);
            Container.BindInstance(_smallCell);
            Container.BindInstance(_oneItemCell);
            Container.BindInstance(_timerCell);
            Container.BindInstance(_appwallCell);
            Container.BindInstance(_superBoxCell);
            Container.BindInstance(_mockCell);
        }

        #endregion
    }
}

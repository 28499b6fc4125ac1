/*
 * Holds, as a ScriptableObject asset, the prefabs and data assets the game-over scene needs, and
 * binds them into the container. Plain data is bound as instances: the audio mixer, levels, item
 * and market databases, shop data, drop containers and shop cell views. Window prefabs go through
 * BindWindow, so consumers get what UiControllerFactory builds from them instead of the prefab
 * itself. Each entry in the statuses settings also becomes its own Status instance.
 */
using Acme.Gui;
using DefaultNamespace.ModernShop;
using ModernShop.Cells;
using DropContainers.Resource;
using MainScreen;
using Survival.Views.HintStatus;
using Survival.Views.Panels;
using Survival.GameOver;
using Survival.Models;
using Survival.Scales.Statuses;
using Survival.Views;
using Survival.Views.UIView;    
using Things.Models;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using Zenject;

namespace Installers
{
   [CreateAssetMenu(fileName = "GameOverSettings", menuName = "Settings/GameOver Settings", order = 0)]
   public class GameOverSettingsInstaller : ScriptableObjectInstaller<GameOverSettingsInstaller>
   {
      /// <summary>
      /// Inspector-assigned assets. Those that are windows are passed to BindWindow. The mixer,
      /// levels, shop data and drop containers are bound directly with BindInstance.
      /// </summary>
      [SerializeField] private RespawnWindowView      _respawn;
      [SerializeField] private UIBankView             _bank;
      [SerializeField] private ModernShopView         _modernShop;
      [SerializeField] private ModernShopData         _modernShopData;
      [SerializeField] private UIPurchasePopup        _uiPurchasePopup;
      [SerializeField] private SuperboxWindow         _superbox;
      [SerializeField] private SuperboxWindowReceivePrize _superboxWindowReceivePrize;
      [SerializeField] private DropContainers.Resource.DropContainers _dropContainers;
      [SerializeField] private UIRegularIAPsPanel     _iaPsPanel;
      [SerializeField] private PurchaseDonePopup      _purchaseDone;
      [SerializeField] private StatisticsWindowView   _statistics;
      [SerializeField] private UIAlertAttentionPopup  _alertAttention;
      [SerializeField] private UIBackpackView         _backpackView;
      [SerializeField] private UIHudStatusBar         _statusBar;
      [SerializeField] private YesNoPopup             _yesNoPopup;
      [SerializeField] private AudioMixer             _audioMixer;
      [SerializeField] private PlayerLevels           _levels;
      [SerializeField] private HintStatusView         _hintStatusView;
      [SerializeField] private UIInfoWindowNoAdv      _noAdvView;
      [SerializeField] private PremiumWindowForShop      _premiumWindow;

      [Header("Inventory")] 
      [SerializeField] private Items                    _items;
      
      [SerializeField] private Acme.Market.IAPsDataBase _iaps;
      [SerializeField] private Acme.Market.GoodsDataBase _goods;

      [Header("Statuses")]
      [SerializeField] private StatusesSettings       _statusesSettings;
       
      [Header("Modern Shop Cells")]
      [SerializeField] private ModernShopBigCellView       _bigCell;
      [SerializeField] private ModernShopSmallCellView     _smallCell;
      [SerializeField] private ModernShopOneItemCellView   _oneItemCell;
      [SerializeField] private ModernShopTimerCellView     _timerCell;
      [SerializeField] private ModernShopAppwallCellView   _appwallCell;
      [SerializeField] private ModerShopSuperBoxCellView   _superBoxCell;
      [SerializeField] private ModernShopMockCellView   _mockCell;

      public override void InstallBindings()
      {
         Container.BindInstance(_audioMixer);
         Container.BindInstance(_levels);
         Container.BindInstance(_items);
         Container.BindInstance(_iaps);
         Container.BindInstance(_goods);
         BindWindow(_statistics);
         BindWindow(_respawn);
         BindWindow(_bank);
         BindWindow(_modernShop);
         BindWindow(_uiPurchasePopup);
         BindWindow(_superbox);
         BindWindow(_superboxWindowReceivePrize);
         Container.BindInstance(_modernShopData);
         Container.BindInstance(_dropContainers);
         BindWindow(_iaPsPanel);
         BindWindow(_purchaseDone);
         BindWindow(_alertAttention);
         BindWindow(_backpackView);
         BindWindow(_statusBar);
         BindWindow(_hintStatusView);
         BindWindow(_noAdvView);
         BindWindow(_yesNoPopup);
         BindWindow(_premiumWindow);
         Container.BindInstance(_statusesSettings);
         // One Status is created per settings entry, so with several entries more than one Status
         // is bound. A consumer needs to inject them as a list, because a single Status field
         // would find multiple matches. An empty settings list binds no Status at all.
         foreach (var s in _statusesSettings.Settings)
            Container.BindInstance(new Status(s));

         BindModernShopCells();
      }

      /// <summary>
      /// Each cell view has its own type, so each BindInstance yields a separately injectable
      /// binding.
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

      /// <summary>
      /// Unlike BindInterfaceWindow on the map, this neither deactivates the prefab nor uses
      /// UiInterfaceFactory. The raw prefab reaches only UiControllerFactory&lt;T&gt;. Every other
      /// request for T gets the single object that factory produces.
      /// </summary>
      private void BindWindow<T>(T prefab) where T : Object
      {
         Container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<UiControllerFactory<T>>();
         Container.Bind<T>().FromFactory<UiControllerFactory<T>>().AsSingle();
      }
   }
}

/*
 * Runs the bank panel: it lists goods and IAP items, buys goods through the market controller and
 * keeps a free-coins video timer that feeds a free-coins indicator. A purchase shows a loading
 * overlay while online. On an Ok response it grants any nuclear_coins reward as dublons, disables
 * ads and opens the purchase-done popup, at most once per Listen. The timer is read from saved
 * data on Initialize and whenever the view reports an unpause, then advanced every frame and
 * capped at VIDEO_TIME_FULL_RESTORE seconds.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Market;
using DefaultNamespace;
using Dublons.Signals;
using DG.Tweening;
using Observer;
using Observer.Interfaces;
using Other;
using Survival.GlobalMap;
using Survival.ShowFreeCoins;
using Survival.Views.UIView;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
	public class RegularIAPsManager : IPanel, ITickable, IInitializable
	{

		private readonly UIRegularIAPsPanel _view;

		private readonly List<Goods> _recipes;
		private readonly List<IAPItem> _iaps;

		private readonly GoodsDataBase _goods;
		private readonly MarketController _marketController;
		private readonly AdvertiseShow _advertise;
		private readonly Transitions _transitions;
		private readonly Loading _loading;
		private readonly DublonSignals _dublonSignals;

		private readonly IDataService _dataService;
		private readonly AnalyticsManager _analytics;

		private readonly ShowFreeCoinsManager.Set _setFreeCoins;
		private readonly ShowFreeCoinsManager.Hide _hideFreeCoins;

		private Observer.Interfaces.IObserverLite<GlobalMap.Data.Position> _playerPosition;

		private float _pauseTime;
		
		private int _prevVideoTimerFinish = -1;
		private int _videoTimerFinish;
		private float _timer;
		private float _saveTimer;
		private int _videoShowCount;
		private float _savePeriod = 1f;

		private const string EVENT_COUNT_NAME = "game.bank.free.coins";
		
		private const string VIDEO_SHOW_COUNT_KEY = "Bank.Video.Show.Count";
		private const string VIDEO_TIMER_KEY = "iaps.video.timer";
		private const string EXIT_MANAGER_KEY = "iaps.manager.exit";
		/// <summary>
		/// Cap of the free-coins timer in seconds; with VIDEO_MAX_SHOW at 1, _videoTimerFinish is 0
		/// until the timer is full, then 1.
		/// </summary>
		private const int VIDEO_TIME_FULL_RESTORE = 120; //Seconds
		
		private const int VIDEO_MAX_SHOW = 1;
		
		private bool _isOpen;

		private int _delayTick = 0;
		
		public RegularIAPsManager(UIRegularIAPsPanel view, GoodsDataBase goods, IAPsDataBase iaps,
			MarketController marketController, AdvertiseShow advertise, DublonSignals dublonSignals, IDataService dataService, Transitions transitions, 
			AnalyticsManager analytics, ShowFreeCoinsManager.Set setFreeCoins, ShowFreeCoinsManager.Hide hideFreeCoins,
			ObserverManager observerManager, Loading loading)
		{
			_view = view;
			_goods = goods;
			_marketController = marketController;
			_advertise = advertise;
			_transitions = transitions;
			_loading = loading;
			_dublonSignals = dublonSignals;
			
			_dataService = dataService;
			_analytics = analytics;

			_setFreeCoins = setFreeCoins;
			_hideFreeCoins = hideFreeCoins;

			_playerPosition = observerManager.GetObserver<GlobalMap.Data.Position>("PlayerPosition");

			_recipes = _goods.All.ToList();
			_iaps = iaps.GetAll().ToList();
			
			Debug.Log("Survival.Windows.Panels----RegularIAPsManager=======>  " + _view.name);
		}

		public string Uid
		{
			get { return "RegularIAPs_old"; }
		}

		public void Attach(Transform parent)
		{
			_view.Attach(parent);
			_view.SetRecipes(_recipes, _iaps);
		}

		public void Detach()
		{
			_view.Detach();
			
			_loading.Stop();
		}

		public void Listen()
		{
			// Resets the popup guard so each opening of the panel can show one purchase-done
			// popup.
			_isOpen = false;
			
			_view.Listen(OnBuy, OnVideo, OnPause);
		}

		public void Unlisten()
		{
			_view.Unlisten();
		}

		public void OnVideo()
		{
			
		}
		
		private void OnPause(bool pause)
		{
			if(!pause)
				OnOpen();
		}

		private void OnBuy(Goods obj)
		{
			// The overlay is shown only when NoInternet reports false; OnFail, a successful
			// response and Detach all stop it.
			if (!AdvertiseShow.NoInternet())
				_loading.Run();
			
			_marketController.Buy(obj, OnBuyComplete);
		}

		private void OnFail()
		{
			_loading.Stop();
		}

		private void OnBuyComplete(Goods obj, Response response)
		{
			// Any response other than Ok only stops the overlay and grants nothing.
			if (response != Response.Ok)
			{
				OnFail();
				return;
			}
			
			_loading.Stop();

			// can be only one ad PurchaseDonePopup per time
			if (!_isOpen)
			{
				// Each nuclear_coins reward fires its amount with the "bank.purchase" tag; other
				// reward products are not granted here.
				foreach (var valuable in obj.Reward)
				{
					if (valuable.Product.Uid.Equals("nuclear_coins"))
					{
						_dublonSignals.DublonAdd.Fire(valuable.Amount, "bank.purchase");
						
						_advertise.DisableAdvertise();
					}
				}

				_transitions.PurchaseDone.Fire(obj);
			
				_isOpen = true;
			}
		}

		/// <summary>
		/// The timer advances every frame. Example: at 60 s, (60 / 120) * 1 = 0.5, which truncates
		/// to 0, and at 120 s the result is 1. The indicator is refreshed only on every tenth tick.
		/// </summary>
		public void Tick()
		{
			_timer += Time.deltaTime;
			if (_timer > VIDEO_TIME_FULL_RESTORE)
				_timer = VIDEO_TIME_FULL_RESTORE;
			
			_videoTimerFinish = (int)((_timer / VIDEO_TIME_FULL_RESTORE) * VIDEO_MAX_SHOW);
			
			_delayTick++;
			if (_delayTick < 10)
				return;
			else
				_delayTick = 0;
			
			// The indicator shows only once the tutorial is done and the player position isn't
			// ToAnchor; otherwise it is hidden.
			if (Quests.EventQuestStarter.TutorialDone 
				&& _playerPosition.Value != GlobalMap.Data.Position.ToAnchor)
			{
				_setFreeCoins.Fire(_videoTimerFinish, VIDEO_MAX_SHOW);
			}
			else
			{
				_hideFreeCoins.Fire();
			}
		}
		
		/// <summary>
		/// A stored timer of 0 counts as full. The whole seconds since the saved exit time are
		/// added, since ticks / 10,000,000 is integer division, and the sum is capped. Example: a
		/// saved 100 plus 30 seconds away gives 130, which is capped to 120.
		/// </summary>
		private void OnOpen()
		{
			_timer = _dataService.GetFloat(VIDEO_TIMER_KEY);

			if (_timer == 0)
				_timer = VIDEO_TIME_FULL_RESTORE;

			long exitTime = _dataService.GetLong(EXIT_MANAGER_KEY);
			_timer += ((System.DateTime.Now.Ticks - exitTime) / 10000000);

			if (_timer > VIDEO_TIME_FULL_RESTORE)
				_timer = VIDEO_TIME_FULL_RESTORE;

			_videoTimerFinish = (int)((_timer / 1) * 1);
			
			_videoShowCount = _dataService.GetInt(VIDEO_SHOW_COUNT_KEY);
		}

		public void Initialize()
		{
			OnOpen();
		}
		
		private void OnComplete()
		{
		}
		

		/// <summary>
		/// Holds the signal that opens the purchase-done popup with the bought goods.
		/// </summary>
		public class Transitions
		{
			public readonly OpenSignal<PurchaseDonePopupManager, Goods> PurchaseDone;

			public Transitions(WindowsController window)
			{
				PurchaseDone = window.Window<PurchaseDonePopupManager, Goods>();
			}
		}
	}
}

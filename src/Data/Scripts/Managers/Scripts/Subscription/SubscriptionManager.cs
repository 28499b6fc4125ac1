/*
 * Tracks whether the player holds a premium subscription through the store controller, caching the
 * result in the static IsPremium and persisting the chosen period. Initialize starts the market
 * and, once it reports ready, Load computes the status a single time. Purchases, restores and
 * unsubscribes all end in UpdateIsPremium, which derives the period from saved data when offline
 * or from the store when online, then fires the premium signal other managers listen to.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Market;
using DefaultNamespace;
using Installers;
using Other;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

public class SubscriptionManager : IInitializable
{
    private readonly MarketController _marketController;
    private readonly IDataService _dataService;
    private readonly OnGetPremium _onGetPremium;
    private readonly Loading _loading;
    
    private const string SUBSCRIPTION_KEY = "Subscription.premium"; 
    
    /// <summary>
    /// Static so code without an injected instance can read it; only this class writes it.
    /// </summary>
    public static bool IsPremium { get; private set; }

    private SubscriptionPeriod _currentSubscription;
    private bool _isInitialize;

    public enum SubscriptionPeriod
    {
        NONE,
        WEEK,
        MONTH,
        YEAR,
    }

    public SubscriptionManager(
        MarketController marketController,
        IDataService dataService,
        OnGetPremium onGetPremium,
        Loading loading)
    {
        _marketController = marketController;
        _dataService = dataService;
        _onGetPremium = onGetPremium;
        _loading = loading;
    }

    public void SubscribePremium(
        SubscriptionPeriod period,
        Action<Subscription, Response> onComplete = null)
    {
        Subscribe(
            period,
            onComplete
            );
    }

    /// <summary>
    /// Maps a period to its store product key; NONE or any other value logs an error and yields an
    /// empty key.
    /// </summary>
    private string GetKey(SubscriptionPeriod period)
    {
        if (period == SubscriptionPeriod.WEEK)
        {
            return "week_premium_subscription";
        }
        if (period == SubscriptionPeriod.MONTH)
        {
            return "month_premium_subscription";
        }
        else if (period == SubscriptionPeriod.YEAR)
        {
            return "year_premium_subscription"; 
        }
        Debug.LogError("не найден ключ подписки");
        return string.Empty;
    }

    public DateTime GetPremiumExpired(Action<Subscription, Response> onComplete = null)
    {
        return new DateTime(2099, 12, 12, 23, 59, 59);
    }
    
    /// <summary>
    /// The loading indicator stays up until the store answers. The caller's onComplete sees
    /// IsPremium set from the response alone; afterwards the period is saved and UpdateIsPremium
    /// may overwrite both fields from the store or saved data.
    /// </summary>
    public void Subscribe(
        SubscriptionPeriod period,
        Action<Subscription, Response> onComplete = null)
    {
        _loading.Run();
        _marketController.Subscribe(GetKey(period), (x, y) =>
        {
            _loading.Stop();
            if (y != Response.SUCCESS)
            {
                _currentSubscription = SubscriptionPeriod.NONE;
                IsPremium = false;
            }
            else
            {
                _currentSubscription = period;
                IsPremium = true;
            }
            onComplete?.Invoke(x, y);
            _dataService.SetObject(SUBSCRIPTION_KEY, _currentSubscription);
            _dataService.Save();
            UpdateIsPremium();
        });
    }
    

    public void Restore()
    {
        _marketController.Restore();
        UpdateIsPremium();
    }

    public string Price(SubscriptionPeriod period)
    {
        return _marketController.Price(GetKey(period));
    }

    public void Unsubscribe(string uid)
    {
        // Clears the saved period; when online, the store query in UpdateIsPremium still decides
        // IsPremium.
        _dataService.SetObject(SUBSCRIPTION_KEY, SubscriptionPeriod.NONE);
        _dataService.Save(); 
        UpdateIsPremium();
    }

    private void UpdateIsPremium()
    { 
        _currentSubscription = 
            _dataService.GetObject(SUBSCRIPTION_KEY, SubscriptionPeriod.NONE);

        // Offline, the saved period is the only source for the status.
        if (AdvertiseShow.NoInternet())
        {
            IsPremium = _currentSubscription != SubscriptionPeriod.NONE;
        }
        else
        {
            // Checked in week, month, year order so the longest active period wins: with month and
            // year both enabled, the period ends as YEAR.
            var w = _marketController.IsSubscriptionEnabled(GetKey(SubscriptionPeriod.WEEK));
            if (w)
            {
                _currentSubscription = SubscriptionPeriod.WEEK; 
            }
            var m = _marketController.IsSubscriptionEnabled(GetKey(SubscriptionPeriod.MONTH));
            if (m)
            {
                _currentSubscription = SubscriptionPeriod.MONTH; 
            }
            var d = _marketController.IsSubscriptionEnabled(GetKey(SubscriptionPeriod.YEAR));
            if (d)
            {
                _currentSubscription = SubscriptionPeriod.YEAR;
            }

            IsPremium = w || m || d; 
        }
        // Fired on every update, true or false; a true value lets the reward manager grant its
        // daily dublons.
        _onGetPremium.Fire(IsPremium);
    }



    public void Load()
    {
        // The guard makes repeated market-ready callbacks compute the status only once.
        if (_isInitialize)
        {
            return;
        }

        UpdateIsPremium();
        _isInitialize = true;
        D.Plain("[Unity] [SubscriptionManager] Load IsPremium = ", IsPremium).Blue.Log();
    }

    

    public void Initialize()
    {
        // The ready listener is registered before the market starts, so its callback cannot arrive
        // unobserved.
        _marketController.ListenInitialize((x) =>
        {
            Load();
        });
        _marketController.Initialize();


    }

}

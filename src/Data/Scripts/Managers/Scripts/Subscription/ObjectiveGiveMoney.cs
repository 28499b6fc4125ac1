/*
 * Grants a daily premium reward: when the player has an active subscription outside sandbox mode,
 * it adds 20 dublons, shows an alert and stores the grant time. It checks once at Zenject
 * initialization and again each time the premium signal fires true, so a purchase during a session
 * can trigger the grant at once.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Dublons.Signals;
using Installers;
using Survival.Windows;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using UnityEngine;
using Zenject;

public class GiveMoneyManager : IInitializable, ILateDisposable
{
    private const string LAST_DAY_GIVE = "last.day.give.money";

    private readonly IDataService _dataService;
    private readonly DublonSignals _dublonSignals;
    private readonly Transitions _transitions;
    private readonly OnGetPremium _onGetPremium;

    public GiveMoneyManager(
        IDataService dataService,
        Transitions transitions,
        OnGetPremium onGetPremium,
        DublonSignals dublonSignals)
    {
        _dataService = dataService;
        _transitions = transitions;
        _dublonSignals = dublonSignals;
        _onGetPremium = onGetPremium;
        // Subscribed in the constructor so premium changes raised before Initialize are still
        // caught; LateDispose removes the handler.
        _onGetPremium.Listen(OnGetPremium);
    }

    public void Initialize()
    {
        if (SubscriptionManager.IsPremium && !Save.SaveGameManager.SandboxEnabled)
        {
            GiveMoney();
        }
    }

    private void OnGetPremium(bool cond)
    {
        if (cond)
        {
            Initialize();
        }
    }

    private void GiveMoney()
    {
        // Compares local-clock ticks since the last grant with one day; a missing key reads as 0,
        // so the first check always passes. Example: a grant stored at noon pays again on a check
        // at noon the next day or later.
        var timelag = TimeSpan.FromDays(1).Ticks;
        var lastTime = _dataService.GetLong(LAST_DAY_GIVE, 0);
        var currTime = DateTime.Now.Ticks;
        if (currTime - lastTime >= timelag)
        {
            _dublonSignals.DublonAdd.Fire(20, "premium");
            _transitions.Alert.Fire("FreeDublonsForSubscription");
            // The time is stored only after the reward fires and is saved at once, so a restart
            // does not repeat the grant within the day.
            _dataService.SetLong(LAST_DAY_GIVE, currTime);
            _dataService.Save();
        }
    }

    public void LateDispose()
    {
        _onGetPremium.Unlisten(OnGetPremium);
    }

    public class Transitions
    {
        public OpenSignal<AlertPopupManager, string> Alert;

        public Transitions(
            WindowsController windowsController
            )
        {
            Alert = windowsController.Window<AlertPopupManager, string>();
        }
    }
}

/*
 * Sends the player to the main screen, optionally through an interstitial ad first.
 * ShowInterstitial reads a launch counter from statistics. When the counter is above zero and the
 * ad controller reports an interstitial ready, it shows the ad, and the OnShow callback opens the
 * main screen afterwards; otherwise the main screen opens at once. Every branch ends in
 * OpenMainScreen, which fires the open signal that Transitions fetched from the window controller
 * when it was constructed. Initialize satisfies Zenject's IInitializable and does nothing.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Advertising;
using Advertising.Enums;
using DefaultNamespace;
using MainScreen;
using Statistics;
using Zenject;

namespace Installers
{

    public class MapStarter : IInitializable
    {
        #region TransitionsAndCommands
        
        public class Transitions
        {
            public readonly OpenSignal<MainScreenWindowManager2> Mainscreen;
        
            public Transitions(WindowsController widows)
            {
                Mainscreen = widows.Window<MainScreenWindowManager2>();
                
            }
        }

        #endregion

        #region Variables

        private readonly Transitions _transitions;
        private readonly AdvertiseManager _advertise;
        private readonly AdvertiseShow _advertiseShow;
        private readonly StatisticsManager _statistics;

        #endregion

        public MapStarter(Transitions transitions, AdvertiseManager advertise, AdvertiseShow advertiseShow, StatisticsManager statistics)
        {
            _transitions = transitions;
            _advertise = advertise;
            _advertiseShow = advertiseShow;
            _statistics = statistics;
        }
        
        #region LifeCycle

        public void Initialize()
        {
        }

        #endregion

        #region Private

        private void ShowInterstitial()
        {
            D.Plain("Ready for Interstitial???").Red.Log();

            // A counter of 0 skips the ad: a value of 0 goes straight to the main screen, while a
            // value of 3 reaches the readiness check below.
            if (_statistics.Get("player.gameLaunch") > 0)
            {
                D.Plain("Yes, Captain!!! IsInterstitialReady = ", _advertiseShow.IsInterstitialReady()).Red.Log();
                if (_advertise.Controller.Interstitial().IsReady())
                {
                    _advertise.Controller.Interstitial().Show(OnShow);
                }
                else
                {
                    OpenMainScreen();
                }

            }
            else
            {
                OpenMainScreen();
            }
            
            
        }

        private void OnShow(Result result)
        {
            OpenMainScreen();
        }

        private void OpenMainScreen()
        {
            _transitions.Mainscreen.Fire();
        }

        #endregion
    }
}

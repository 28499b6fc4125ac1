/*
 * A trip acceleration panel. While shown, it polls the remaining trip time every frame, displays
 * it as minutes and seconds with a coin price, and hides itself when the time runs out. One button
 * boosts the trip after a rewarded video ends with Ok. The other fires a dublon subtraction signal
 * carrying the price and the boost callback.
 */
using System;
using Advertising.Enums;
using Dublons.Signals;
using Plugins.Extensions.Acme.Utils;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Cost = Plugins.Extensions.Acme.Utils.Cost;

namespace Survival.GlobalMap.MapView.PopWindows
{
    public class AnchorSwimControl : MonoBehaviour
    {
        [Inject] private JourneyManager _journeyManager;
        [Inject] private global::DefaultNamespace.AdvertiseShow _advertise;
        [Inject] private DublonSignals _dublonSignals;

        [SerializeField] private UISimpleButton _accCoinButton;
        [SerializeField] private UISimpleButton _accVideoButton;

        [SerializeField] private Text _time;
        [SerializeField] private Text _cost;

        /// <summary>
        /// Recomputed from the displayed time each frame and sent with the coin request.
        /// </summary>
        private int _costAcceleration;
        

        public void Show(bool show)
        {
            // With no time left the panel refuses to open but can still be hidden, which is how
            // SetTime closes it.
            if (_journeyManager.GetTripRemainingTime() <= 0)
            {
                if (show) return;
            } 
                 
            gameObject.SetActive(show);
            if (show)
            {
                Listen();
            }
            else
            {
                Unlisten();
            }
        }

        private void Listen()
        {
            _accCoinButton.Listen(OnCoinAcc);
            _accVideoButton.Listen(OnVideoAcc);
        }

        private void SetTime(int time)
        {
            if (time <= 0)
            {
                // Hiding through Show(false) also removes the button listeners.
                Close();
                return;
            }
            // Example: 125 seconds gives 2 and 5, shown as "02:05". D2 pads to at least two
            // digits.
            var min = time / 60;
            var sec = time % 60;

            _time.text = String.Format("{0}:{1}", min.ToString("D2"), sec.ToString("D2"));

            _costAcceleration = Cost.GetInt(time);
            _cost.text = _costAcceleration.ToString();
        }

        private void Close()
        {
            Show(false);
        }

        private void OnVideoAcc()
        {
            _advertise.ShowVideo("boost.anchor.video", OnSuccessVideo, null);
        }

        private void OnSuccessVideo(Result result)
        {
            if (result != Result.Ok) return;
            OnSuccess();
        }

        private void OnSuccess()
        {
            _journeyManager.BoostTrip();
        }

        private void OnCoinAcc()
        {
            _dublonSignals.DublonSubtract.Fire(_costAcceleration, OnSuccess, null, "boost.anchor.coins");
        }

        void Update()
        {
            // Unity skips Update on inactive objects, so polling stops while the panel is hidden.
            SetTime(_journeyManager.GetTripRemainingTime());
        }

        private void Unlisten()
        {
            _accCoinButton.Unlisten();
            _accVideoButton.Unlisten();
        }
    }
}

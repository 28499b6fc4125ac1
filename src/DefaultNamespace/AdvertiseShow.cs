/*
 * The no-ads flag is read from the data service in the constructor and kept static, so every
 * instance and static reader share it; DisableAdvertise sets it, saves it and hides the banner. It
 * blocks interstitials only, and rewarded videos still play. IsAdvertiseShowNow is true while a
 * video or interstitial is shown and is cleared in its completion callback. Transitions supplies
 * the popups to open when a video is not ready.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Advertising;
using Advertising.Enums;
using Survival.Windows;
using UnityEngine;

namespace DefaultNamespace
{
    // The game's front for ads: rewarded videos for offers, interstitials, the banner, and "no ads" after a purchase.
    public class AdvertiseShow
    {
        private const string ADV_DISABLE_KEY = "advertise.disable";

        private readonly Transitions _transitions;
        private readonly AdvertiseManager _advertise;
        private readonly IDataService _dataService;

        public static bool IsDisabled { get; private set; }

        public bool IsAdvertiseShowNow { get; set; }

        public AdvertiseShow(Transitions transitions, AdvertiseManager advertise, IDataService dataService)
        {
            _transitions = transitions;
            _advertise = advertise;
            _dataService = dataService;
            // Each new instance reloads the flag from storage, overwriting the static value.
            IsDisabled = _dataService.GetBool(ADV_DISABLE_KEY);
        }

        public static bool NoInternet()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }

        public bool IsVideoReady()
        {
            return _advertise.Controller.Video().IsReady();
        }

        /// <summary>
        /// The placement sent is placement plus an optional suffix: ("Shop", "Chest") gives
        /// "Shop.Chest"; a null or empty place gives "Shop".
        /// </summary>
        public void ShowVideo(string placement, Action<Result> onComplete, string place = null)
        {
            Advertise video = _advertise.Controller.Video();
            // Without internet the alert popup opens with "NoInternet" and the callback gets
            // NoInternet; otherwise the video popup opens and it gets Failed.
            if (!video.IsReady())
            {
                bool noInternet = NoInternet();
                if (noInternet)
                {
                    _transitions.Alert.Fire("NoInternet");
                }
                else
                {
                    _transitions.VideoUnavailable.Fire();
                }

                onComplete?.Invoke(noInternet ? Result.NoInternet : Result.Failed);
                return;
            }

            // Since Advertise.Show calls back inside the call, the flag is cleared again before
            // ShowVideo returns.
            IsAdvertiseShowNow = true;
            video.Show(string.IsNullOrEmpty(place) ? placement : placement + "." + place, result =>
            {
                IsAdvertiseShowNow = false;
                onComplete?.Invoke(result);
            });
        }

        public bool IsInterstitialReady()
        {
            return !IsDisabled && _advertise.Controller.Interstitial().IsReady();
        }

        public void ShowInterstitial(string place, Action onComplete)
        {
            // When interstitials are disabled or not ready, onComplete is not called.
            if (!IsInterstitialReady())
            {
                return;
            }

            IsAdvertiseShowNow = true;
            _advertise.Controller.Interstitial().Show(place, result =>
            {
                IsAdvertiseShowNow = false;
                // onComplete runs only on Success; a failed show leaves it uncalled.
                if (result == Result.Success)
                {
                    onComplete?.Invoke();
                }
            });
        }

        public void Preload(AdvertiseType type)
        {
            // Only interstitials are skipped while ads are disabled; videos and the banner still
            // preload.
            if (type != AdvertiseType.Interstitital || !IsDisabled)
            {
                _advertise.Controller.Get(type).Preload();
            }
        }

        public void DisableAdvertise()
        {
            IsDisabled = true;
            _dataService.SetBool(ADV_DISABLE_KEY, true);
            _dataService.Save();
            HideBanner();
        }

        public void HideBanner()
        {
            _advertise.Controller.Banner().Hide();
        }

        /// <summary>
        /// Holds the open signals of the two popups, taken from the windows controller when
        /// constructed.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertAttentionPopupManager, string> Alert;
            public readonly OpenSignal<VideoUnavailablePopup> VideoUnavailable;

            public Transitions(WindowsController windows)
            {
                Alert = windows.Window<AlertAttentionPopupManager, string>();
                VideoUnavailable = windows.Window<VideoUnavailablePopup>();
            }
        }
    }
}

/*
 * Shows a popup that offers a video or a coin purchase. Open must be called before the buttons are
 * used, because the callbacks come from the stored data. The header and description are looked up
 * under the popup's Uid, and generic keys are used when the lookup returns "No Translations" or
 * "Exception". Two Uids get a fixed description and hide the video button.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using UnityEngine;

namespace Survival.Windows
{
    public class VideoOrDublonsPopupManager : AbstractWindowManager, IOpen<VideoOrDublonsPopupManager.Data>,
        IPopUp
    {
        private readonly VideoOrDublonsPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        /// <summary>
        /// These are the callbacks, cost and Uid set by the latest Open. The button handlers read
        /// them.
        /// </summary>
        private Data _data;

        public VideoOrDublonsPopupManager(
            VideoOrDublonsPopup view,
            OnBack onBack,
            LocalizationManager localization
        ) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public override void Listen()
        {
            _view.Listen(OnVideo, OnDublons, OnClose);
        }

        public void Open(Data data)
        {
            _data = data;
            Debug.Log("Survival.Windows---VideoOrDublonsPopupManager========>  "+ data.Uid);
            string header = _localization.Get("Popups." + data.Uid + ".Header");
            // This falls back to the generic attention header when the Uid has no header text.
            if (header.Equals("No Translations") || header.Equals("Exception"))
            {
                header = _localization.Get("Popups.Alert.Attention");
            }

            string description = _localization.Get("Popups." + data.Uid + ".Description");
            if (description.Equals("No Translations") || description.Equals("Exception"))
            {
                description = _localization.Get("Popups.VideoOrDublons.Description");
            }
            
            // For "NotEnoughSpace" and "StationSlot", the localized description is replaced with a
            // fixed text and the video button is hidden.
            if (data.Uid.Equals("NotEnoughSpace"))
            {
                description = "你想要扩大背包吗？";
                _view.ShowVideoButton(false);
            }
            if (data.Uid.Equals("StationSlot"))
            {
                description = "你可以通过购买硬币获得制作插槽";
                _view.ShowVideoButton(false);
            }
           
            _view.Set(data.DublonsCost, header, description);
        }

        private void OnVideo()
        {
            // This calls whatever action the opener supplied. The popup does not close itself
            // here.
            _data.OnVideo.Invoke();
        }

        private void OnDublons()
        {
            _data.OnDublons.Invoke();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        /// <summary>
        /// This is the payload passed to Open: the two button callbacks, the coin cost shown and
        /// the Uid that picks the texts.
        /// </summary>
        public class Data
        {
            public Action OnVideo;
            public Action OnDublons;
            public int DublonsCost;
            public string Uid;
        }
    }
}

/*
 * Runs the speed-up popup. Open stores a Data holding two callbacks, a price and the remaining
 * time, and fills the view. The video and dublon buttons run the stored callbacks, and closing
 * fires OnBack. Listen wires the buttons, and Open must have run before either paid button is
 * pressed, since their handlers read _data.
 */
using System;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using InteractableInterface.Signals;
using Survival.Interfaces;
using Survival.Models;
using Survival.Views.UIView;
using UnityEngine;
using Zenject;
using Acme.Localization.Controllers;

namespace Survival.Windows
{
    public class SpeedUpPopupManager :  AbstractWindowManager, IOpen<SpeedUpPopupManager.Data>, IPopUp
    {
        /// <summary>
        /// Payload from the caller; OnVideo and OnDublons run when the matching button is pressed,
        /// and a null action there throws.
        /// </summary>
        public class Data
        {
            public Action OnVideo;
            public Action OnDublons;

            public int DublonsCost;
            public string VideoSpeedUp;
            public int RemainingTime;
        }

        private readonly SpeedUpPopup _view;
        private readonly OnBack _onBack;
        private readonly UpdateInterfaceTree _updateTree;

        private readonly LocalizationManager _localization;

        private Data _data;
        /// <summary>
        /// The video button shows only when RemainingTime is above this: 21 shows it and 20 hides
        /// it.
        /// </summary>
        private const int MIN_SECONDS_FOR_VIDEO_BUTTON = 20;

        public SpeedUpPopupManager(SpeedUpPopup view,
                                     UpdateInterfaceTree updateTree,
                                     LocalizationManager localization,
                                     OnBack onBack)
            : base(view)
        {
            _view = view;
            _onBack = onBack;
            _updateTree = updateTree;
            _localization = localization;
            // The view has this description from construction, before any Open.
            _view.SetDes("你可以加快项目的制作");

        }

        public override void Listen()
        {
            _view.Listen(OnVideo, OnDublons, OnClose);
        }

        public void Open(Data data)
        {
            Debug.Log("Survival.Windows----SpeedUpPopupManager=========>   " + _view.name);

            _data = data;

            var translatedDesc = _localization.Get("Popups.SpeedUp", "Description");
            translatedDesc = "你可以加快项目的制作";
            _view.Set(data.VideoSpeedUp, data.DublonsCost, translatedDesc);
            _view.ShowVideoButton(data.RemainingTime > MIN_SECONDS_FOR_VIDEO_BUTTON);
        }

        void OnVideo()
        {
            _data.OnVideo();
        }

        void OnDublons()
        {
            _data.OnDublons();
        }

        void OnClose()
        {
            // Closing only fires OnBack; neither callback runs.
            _onBack.Fire();
        }  
    }
}

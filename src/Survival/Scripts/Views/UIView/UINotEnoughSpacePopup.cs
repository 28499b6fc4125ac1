/*
 * Sliding popup shown when the inventory has no room, with ok, cancel and close buttons and three
 * extend options: paid, video, and video-or-currency. InventoryFull must run before Refresh,
 * because Refresh reads the stored _isFull flag to decide which extend option, if any, is visible.
 * Listen binds all six buttons and also routes the base close hook to onClose.
 */
using System;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UINotEnoughSpacePopup : SlidingWindowPrefab
    {
        [SerializeField]
        private Text _description;
        [SerializeField]
        private UISimpleButton _okButton;
        [SerializeField]
        private UISimpleButton _cancelButton;
        [SerializeField]
        private UISimpleButton _extendButton;
        [SerializeField]
        private UISimpleButton _extendVideo;
        [SerializeField]
        private UISimpleButton _extendVideoOrDublons;
        [SerializeField]
        private UISimpleButton _closeButton;

        [SerializeField]
        private Text _cost;

        /// <summary>
        /// Set by InventoryFull, which also shows or hides the ok button, and read by Refresh.
        /// </summary>
        private bool _isFull;

        
        public void Listen(Action onOk, Action onCancel, Action onExtend, Action onClose, Action onVideo, Action onExtendVideoOrDublons)
        {
            _okButton.Listen(onOk);
            _cancelButton.Listen(onCancel);
            _extendButton.Listen(onExtend);
            _closeButton.Listen(onClose);
            _extendVideo.Listen(onVideo);
            _extendVideoOrDublons.Listen(onExtendVideoOrDublons);

            ListenClose(onClose);
        }

        public void InventoryFull(bool isFull)
        {
            _isFull = isFull;
            this._okButton.gameObject.SetActive(isFull);
        }

        public void Refresh(string description, int cost)
        {
            _description.text = description;
            // A full inventory hides all three extend options whatever the cost.
            if (_isFull)
            {
                _extendButton.Deactivate();
                _extendVideo.Deactivate();
                _extendVideoOrDublons.Deactivate();
        
            }
            else if (cost == 0)
            {
                // A cost of 0 with room left shows only the video extend option.
                _extendButton.Deactivate();
                _extendVideoOrDublons.Deactivate();
                _extendVideo.Activate();
            }
            else if (cost > 0)
            {
                // A positive cost, such as 30, shows the paid extend button with its cost label
                // reading "30".
                _extendButton.Activate();
                _extendVideo.Deactivate();
                _extendVideoOrDublons.Deactivate();
                _cost.Activate();
                _cost.text = cost.ToString();
            }
            else
            {
                // A negative cost shows the combined video-or-currency option.
                _extendVideoOrDublons.Activate();
                _extendButton.Deactivate();
                _extendVideo.Deactivate();
            }

        }

        public override void Unlisten()
        {
            _okButton.Unlisten();
            _cancelButton.Unlisten();
            _extendButton.Unlisten();
            _extendVideo.Unlisten();
            _extendVideoOrDublons.Unlisten();
        }
    }
}

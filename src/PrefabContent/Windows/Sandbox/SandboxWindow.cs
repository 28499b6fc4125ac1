/*
 * Sliding pop-up with play and close buttons whose callbacks come from the caller.
 */
using Acme.Gui.Interfaces;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using System;
using UnityEngine;

namespace Survival.Views
{
    public class SandboxWindow : SlidingWindowPrefab, IPopUp
    {
        #region Serializable Fields

        [SerializeField] private UISimpleButton _playButton;
        [SerializeField] private UISimpleButton _closeButton;

        #endregion

        #region Public Methods

        /// <summary>
        /// The close callback goes both to the close button and to the window's own close hook, so
        /// either way of closing calls it. Unlisten clears the two buttons only.
        /// </summary>
        public void Listen(Action onClose,
                            Action onPlay)
        {
            _closeButton.Listen(onClose);
            ListenClose(onClose);
            _playButton.Listen(onPlay);
        }

        #endregion

        #region IUnlistener

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _playButton.Unlisten();
        }

        #endregion

    }
}

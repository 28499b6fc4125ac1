/*
 * Panel that routes touchpad drags into the player's yaw and pitch and wires the zoom-out and home
 * buttons. Init must run before Listen or EnableScroll, because those methods read the touchpad
 * and player it stores. Listen turns scrolling on and Unlisten turns it off.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Joys;
using Acme.Localization.Controllers;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using UnityEngine;

namespace Survival.Map
{
    public partial class CameraPanel : AbstractPanel
    {
        [SerializeField]
        private UISimpleButton _zoomOutButton;
        [SerializeField]
        private UISimpleButton _homeButton;

        private List<LocationView> _locations;
        private LocalizationManager _localization;
        private bool _isPlaying;
        private JoysPlayer _player;
        private UITouchpad PanView;

        private void Start()
        {
            // Makes the panel the first child of its parent, so it draws behind its sibling UI.
            transform.SetAsFirstSibling();
        }

        public void Init(JoysPlayer player)
        {
            _player = player;
            PanView = GetComponent<UITouchpad>();
        }

        public void Listen(Action onZoomOut, Action home)
        {
            _zoomOutButton.Listen(onZoomOut);
            _homeButton.Listen(home);
            EnableScroll();
        }

        public override void Unlisten()
        {
            _zoomOutButton.Unlisten();
            _homeButton.Unlisten();

            DisableScroll();
        }

        public void EnableScroll()
        {
            // Each touchpad axis is passed straight to the matching player setter.
            PanView.Listen(_player.Yaw.Set, _player.Pitch.Set);
            ActiveZoomButton(false);
        }

        public void DisableScroll()
        {
            // Stops the current movement before detaching, so no drag carries on once scrolling is
            // off.
            PanView.StopMove();
            PanView.Unlisten();
            ActiveZoomButton(true);
        }

        public void ActiveZoomButton(bool active)
        {
        }
    }
}

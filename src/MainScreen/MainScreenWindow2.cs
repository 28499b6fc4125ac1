/*
 * Main menu view with a play button whose label can be set and a sandbox button whose look
 * switches between enabled and grayed states. Listen hooks both buttons to the supplied callbacks
 * and Unlisten clears them; the sandbox button stays clickable in either look, so its callback has
 * to check access itself.
 */
using System;
using Acme.Gui.Abstractions;
using DefaultNamespace.MainScreen;
using Survival.Map;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace MainScreen
{
    public class MainScreenWindow2 : AbstractWindowPrefab
    {
        [Header("Play panel")]
        [SerializeField]
        private UISimpleButton _playButton;

        [SerializeField]
        private Text _playButtonName;
        
        [Header("Sandbox Panel")]
        [SerializeField]
        private UISimpleButton _sandboxButton;

        [SerializeField]
        private GameObject _greenButton, _grayButton;

        [SerializeField]
        private Image _sandboxImage;

        [SerializeField]
        private Material _grayMaterial;

        private SidePanelManager _sidePanel;
        
        public void Listen(Action onPlay, Action onSandbox)
        {
            _playButton.Listen(onPlay);
            _sandboxButton.Listen(onSandbox);
        }

        public override void Unlisten()
        {
            _playButton.Unlisten();
            _sandboxButton.Unlisten();
        }

        /// <summary>
        /// Disabled puts the gray material on the image and shows the gray object; enabled sets the
        /// material to null, which returns the Image to Unity's default UI material, and shows the
        /// green object.
        /// </summary>
        public void EnableSandboxButton(bool enable)
        {
            _sandboxImage.material = !enable ? _grayMaterial : null;
            _greenButton.SetActive(enable);
            _grayButton.SetActive(!enable);
        }

        public void SetPlayButtonName(string name)
        {
            // Upper-cased with the current culture before display, so every label appears in
            // capitals.
            _playButtonName.text = name.ToUpper();
        }

        /// <summary>
        /// Calls BringSidePanel(false) right away; BringSidePanel does nothing when no panel has
        /// been set.
        /// </summary>
        public void SetSidePanel(SidePanelManager sidePanel)
        {
            _sidePanel = sidePanel;
            BringSidePanel(false);
        }

        private void BringSidePanel(bool showWindow)
        {
            if (_sidePanel == null)
            {
                return;
            }

            _sidePanel.SetSubling(showWindow);
        }
    }
}

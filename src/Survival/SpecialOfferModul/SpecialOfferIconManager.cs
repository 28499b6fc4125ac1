/*
 * A HUD wrapper around the special-offer icon panel that lets other code assign the click handlers
 * later. Listen wires the panel buttons to private forwarders, so ListenButton and
 * ListenOnlyNewYear can swap the stored actions without subscribing again. Those two methods also
 * set which buttons are visible, based on whether an action was given.
 */
namespace Survival.SpecialOfferModul
{
    using Acme.Gui.Interfaces;
    using Acme.Gui.Signals;
    using System;
    using UnityEngine;

    public class SpecialOfferIconManager : IHud, IPanel
    {
        private readonly SpecialOfferIconPanel _panel;
        private readonly Pause _pause;
        private Action _onClick;
        private Action _onNewYear;

        public SpecialOfferIconManager(SpecialOfferIconPanel panel)
        {
            _panel = panel;
        }

        public string Uid => "SpecialOfferIcon";

        public void Attach(Transform parent)
        {
            _panel.Attach(parent);
            _panel.transform.SetAsLastSibling();
        }

        public void Detach()
        {
            _panel.Detach();
        }

        public void Listen()
        {
            // The panel calls these forwarders, which invoke whatever actions are stored at click
            // time, or do nothing if none are.
            _panel.Listen(OnClick, OnNewYear);
        }

        public void Unlisten()
        {
            _panel.Unlisten();
        }

        public void ListenButton(Action onClick, Action onNewYear = null)
        {
            if (_panel == null)
            {
                return;
            }

            // A null onClick hides the main button. The new-year button is always hidden here,
            // even when onNewYear is given.
            _panel.Show(onClick != null, false);
            _onClick = onClick;
            _onNewYear = onNewYear;
        }

        private void OnClick()
        {
            _onClick?.Invoke();
        }

        private void OnNewYear()
        {
            _onNewYear?.Invoke();
        }

        public void ListenOnlyNewYear(Action openNewYear)
        {
            if (_panel == null)
            {
                return;
            }

            // _onClick keeps its previous action, but the main button is hidden.
            _onNewYear = openNewYear;
            _panel.Show(false, openNewYear != null);
        }
    }
}

/*
 * Drives an alert popup that shows a localized header, a fixed attention line and a description
 * chosen by a uid. Open builds the three strings and hands them to the view. Listen wires the
 * view's close action so that closing fires the back signal, and Unlisten detaches it.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    public class AlertAttentionPopupManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        private readonly UIAlertAttentionPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;

        public AlertAttentionPopupManager(UIAlertAttentionPopup view, OnBack onBack, LocalizationManager localization) :
            base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            Debug.Log($"{nameof(Survival)}.{nameof(Windows)}---{nameof(AlertAttentionPopupManager)}=======>  {_view.name}");
        }
        public override void Listen()
        {
            _view.Listen(OnClose);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        public void Open(string uid)
        {
            Debug.Log($"{nameof(Survival)}.{nameof(Windows)}---{nameof(AlertAttentionPopupManager)}=======>  {_view.name}");
            // The header key is the same for every uid. Only the description key depends on uid;
            // for example, uid "Storm" reads "Popups.Storm.Description".
            var header = _localization.Get("Popups.Alert.Header").ToUpper();
            var title= _localization.Get($"Popups.{uid}.Description");
            var attention = _localization.Get("Popups.Alert.Attention");
            // Refresh takes the attention text second and the description third, which is not the
            // order the strings are built in above.
            _view.Refresh(header, attention, title);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}

/*
 * Drives an alert popup whose header and description are both looked up from localization keys
 * built from a uid. Open resolves the strings and passes them to the view. The view's close
 * action, wired in Listen, fires the back signal.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Helpers;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    public class AlertPopupManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        private readonly UIAlertPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;

        public AlertPopupManager(UIAlertPopup view, OnBack onBack, LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            Debug.Log($"{nameof(Survival)}.{nameof(Windows)}---{nameof(AlertPopupManager)}=======>  {_view.name}");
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
            Debug.Log($"{nameof(Survival)}.{nameof(Windows)}---{nameof(AlertPopupManager)}=======>  {_view.name}");
            var header =  _localization.Get($"Popups.{uid}.Header");
            // If the uid-specific header lookup returns either of the two strings compared here,
            // the shared attention text is used instead. The description has no such fallback and
            // is shown as returned.
            if (header == "No Translations" || header == "Exception")
            {
                header = _localization.Get($"Popups.Alert.Attention");
            }
            var description = _localization.Get($"Popups.{uid}.Description");
            _view.Refresh(header, description);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}

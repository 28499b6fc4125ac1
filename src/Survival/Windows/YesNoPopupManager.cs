/*
 * Open reads both texts from the data's Uid and stores the callbacks. The Yes and No handlers
 * close the popup through OnBack and then run the callback for that answer. When YesAfter is
 * false, OnYes runs before the popup closes.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Survival.Windows
{
    // A question with Yes and No: the texts are "Popups.<Uid>.Header" and "Popups.<Uid>.Description". Either answer
    // closes the popup and runs its callback; OnYes runs after the popup has closed unless YesAfter is false.
    public class YesNoPopupManager : AbstractWindowManager, IOpen<YesNoPopupManager.Data>, IPopUp
    {
        public class Data
        {
            public string Uid;
            public Action OnYes;
            public Action OnNo;
            /// <summary>
            /// Defaults to true, so OnYes runs after the popup has closed unless the caller sets it
            /// to false.
            /// </summary>
            public bool YesAfter = true;
            /// <summary>
            /// Sets both the gray buttons and the SetNoGreen look in Open.
            /// </summary>
            public bool GrayIcons;
        }

        private readonly YesNoPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;

        private Data _data = new Data();

        public YesNoPopupManager(YesNoPopup view, OnBack onBack, LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public override void Listen()
        {
            _view.Listen(OnYes, OnNo);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        public void Open(Data data)
        {
            // A null data is replaced with an empty Data, which has no callbacks and a null Uid.
            _data = data ?? new Data();
            var header = _localization.Get($"Popups.{_data.Uid}.Header");
            var description = _localization.Get($"Popups.{_data.Uid}.Description");
            _view.Refresh(description, header);
            _view.SetGrayButtons(_data.GrayIcons);
            _view.SetNoGreen(_data.GrayIcons);
        }

        private void OnYes()
        {
            // The data is captured before closing, because a callback may open this popup again
            // and replace _data.
            var data = _data;
            if (!data.YesAfter)
            {
                data.OnYes?.Invoke();
            }

            _onBack.Fire();
            if (data.YesAfter)
            {
                data.OnYes?.Invoke();
            }
        }

        private void OnNo()
        {
            var data = _data;
            _onBack.Fire();
            data.OnNo?.Invoke();
        }
    }
}

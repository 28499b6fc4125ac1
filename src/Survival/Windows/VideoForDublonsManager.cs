/*
 * Open stores the callback and shows the offered value. Yes closes the popup and then runs the
 * stored callback.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    // Offers dublons for watching a video (the free-coins button of the HUD): Yes closes and runs OnYes, No closes.
    public class VideoForDublonsManager : AbstractWindowManager, IOpen<ItemsPurchasePopupManager.Data>, IPopUp
    {
        private readonly UIVideoForDublons _view;
        private readonly OnBack _onBack;

        private Action _onYes;

        public VideoForDublonsManager(UIVideoForDublons view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(OnYes, OnNo);
        }

        public void Open(ItemsPurchasePopupManager.Data data)
        {
            _onYes = data.OnYes;
            _view.Refresh(data.Value);
        }

        private void OnYes()
        {
            // The callback is read before the popup closes, so it is the one stored by this
            // opening even if _onYes is replaced during the close.
            var onYes = _onYes;
            _onBack.Fire();
            onYes?.Invoke();
        }

        private void OnNo()
        {
            _onBack.Fire();
        }
    }
}

/*
 * A popup that only says no video is available; each Listen hides its slot and makes both buttons
 * just close it.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    // Says that no video can be shown now; both of its buttons close it.
    public class VideoUnavailablePopup : AbstractWindowManager, IPopUp
    {
        private readonly UIVideoUnavailablePopup _view;
        private readonly OnBack _onBack;

        public VideoUnavailablePopup(UIVideoUnavailablePopup view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            // The slot is hidden again every time the popup listens.
            _view.ShowSlot(false);
            _view.Listen(OnClose, OnClose);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}

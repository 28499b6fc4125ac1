/*
 * Manages the popup shown after a long unlock completes. Open receives the header, description and
 * dublon amount and writes them to LongUnlockDonePopupWindow. Listen wires the window's close
 * buttons to fire the back signal.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;

namespace InteractionObjects.LongUnlock
{
    public class LongUnlockDonePopupManager : AbstractWindowManager, IOpen<LongUnlockDonePopupManager.LongUnlockDoneData>, IPopUp
    {
        private readonly LongUnlockDonePopupWindow _view;
        private readonly OnBack _onBack;
        
        private LongUnlockDoneData _data;

        public LongUnlockDonePopupManager(LongUnlockDonePopupWindow view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(OnClose);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        public void Open(LongUnlockDoneData value)
        {
            _data = value;
            _view.Set(value.Header, value.Description, value.AmountDublon);
        }

        /// <summary>
        /// Carries the localized texts and the dublon amount from LongUnlockManager to the popup.
        /// </summary>
        public class LongUnlockDoneData
        {
            public string Header;
            public string Description;
            public int AmountDublon;

            public LongUnlockDoneData(string header, string description, int amountDublon)
            {
                Header = header;
                Description = description;
                AmountDublon = amountDublon;
            }
        }
    }
}

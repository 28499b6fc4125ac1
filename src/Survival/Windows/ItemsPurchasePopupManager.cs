/*
 * A yes/no purchase confirmation. Open stores the yes action and shows the value. Yes goes back
 * and then runs the action, and No only goes back.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    public class ItemsPurchasePopupManager : AbstractWindowManager, IOpen<ItemsPurchasePopupManager.Data>, IPopUp
    {
        public class Data
        {
            public int Value;
            /// <summary>
            /// Defaults to a no-op, so callers may leave it unset.
            /// </summary>
            public Action OnYes = () => { };
        }
        
        private readonly UIItemsPurchasePopup _view;
        private readonly OnBack _onBack;

        private Action _onYes;
        
        public ItemsPurchasePopupManager(
            UIItemsPurchasePopup view,
            OnBack onBack)
            : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(OnYes, OnNo);
        }

        public void Open(Data data)
        {
            _onYes = data.OnYes;
            _view.Refresh(data.Value);
        }

        private void OnYes()
        {
            // Back fires before the callback, so the popup is dismissed before the action runs.
            _onBack.Fire();
            _onYes();
        }

        private void OnNo()
        {
            _onBack.Fire();
        }

    }
}

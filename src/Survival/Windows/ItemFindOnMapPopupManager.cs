/*
 * A popup describing an item. Open reads the item's uid, fetches the uppercased localized name and
 * the description under "<uid>.Name" and "<uid>.Description", and sets the icon and background
 * icon. Closing only goes back.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using Things.Models;
using Zenject;

namespace Survival.Windows
{
    public class ItemFindOnMapPopupManager : AbstractWindowManager, IOpen<Item>, IPopUp
    {
        private readonly UIItemFindOnMapPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        
        public ItemFindOnMapPopupManager(
            UIItemFindOnMapPopup view,
            OnBack onBack,
            LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public override void Listen()
        {
            _view.Listen(OnClose);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
        
        public void Open(Item item)
        {
            var header = _localization.Get($"{item.Uid.Uid}.Name").ToUpper();
            var description = _localization.Get($"{item.Uid.Uid}.Description");

            _view.Refresh(header, description);
            _view.SetIcon(item.Icon, item.BackgroundIcon);
        }
    }
}

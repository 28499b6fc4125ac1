/*
 * Purchase confirmation popup. Open receives the bought goods and, going by the first reward's
 * product uid, keeps either an IAP record from the IAP database or a shop Thing built from the
 * items database; Show then renders whichever is set. Unlisten clears the IAP record, so a later
 * Open that stores a shop Thing is displayed as a shop item.
 */
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using Acme.Market;
using DefaultNamespace.ModernShop;
using Survival.Views.UIView;
using Things.Models;
using Zenject;

namespace Survival.Windows
{
    using Acme.Gui.Interfaces;
    using Acme.Gui.Signals;

    public class PurchaseDonePopupManager : AbstractWindowManager, IOpen<Goods>, IPopUp
    {
        private readonly PurchaseDonePopup _view;
        private readonly OnBack _onBack;
        private readonly IAPsDataBase _db;
        private readonly Items _itemsDb;
        private readonly LocalizationManager _localization;
        private IAPItem _iapItem;
        private ModernShopView.Thing _normalItem;

        public PurchaseDonePopupManager(
            PurchaseDonePopup view,
            OnBack onBack,
            IAPsDataBase db,
            Items itemsDb,
            LocalizationManager localization
        ) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _db = db;
            _itemsDb = itemsDb;
            _localization = localization;
        }

        public override void Unlisten()
        {
            base.Unlisten();
            _iapItem = null;
        }

        public override void Listen()
        {
            // Both view callbacks close the popup the same way.
            _view.Listen(OnClose, OnClose);
        }

        public override void Show()
        {
            // Unity overloads == on objects, so a destroyed view also compares equal to null here
            // and the show is skipped.
            if (_view == null)
            {
                return;
            }

            base.Show();
            
            // The IAP branch wins whenever _iapItem is set, even if _normalItem still holds an
            // older Thing; it passes the icon id, the first reward amount, true and an empty name,
            // while the shop branch passes false and the localized "Name" of the item uid.
            if (_iapItem != null)
            {
                _view.Set(_iapItem.Icon_id, _iapItem.Rewards[0].Amount, true, string.Empty);
            }
            else
            {
                _view.Set(_normalItem.Item.Icon, _normalItem.Quantity, false, _localization.Get(_normalItem.Item.Uid.Uid, "Name", false));
            }
        }

        public void Open(Goods item)
        {
            // Only the first reward is inspected, so goods need at least one; a "Dublon" product
            // looks up the IAP database by the goods uid, anything else looks up the items
            // database by product uid with the reward amount as quantity.
            if (item.Reward[0].Product.Uid == "Dublon")
            {
                _iapItem = _db.Get(item.Uid);
            }
            else
            {
                _normalItem = new ModernShopView.Thing(_itemsDb.Get(item.Reward[0].Product.Uid), item.Reward[0].Amount);
            }
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}

/*
 * Fills a large cell with an icon and a row of item slots. Slot i shows Data.Items[i] with
 * Data.Quantity[i], and slots past the item count are hidden. Unless the offer is a craft, each
 * shown slot also gets a hint component that is injected through the DI container.
 */
using Acme.Utils;
using Other.UISupport;
using Survival.Views.HintStatus;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.ModernShop
{
    public class ModernShopBigCellView : ModernShopBaseCellView
    {
        [SerializeField] private Image               _icon;
        [SerializeField] private UIUpgradableResultSlot[] _slots;
        
        [Inject] private DiContainer _di;

        protected override void Set(Data data)
        {
            UISupport.SetSprite(_icon, data.Icon);

            for (var i = 0; i < _slots.Length; i++)
            {
                // Quantity needs at least as many entries as Items, or the indexing below runs
                // past its end.
                if (i < data.Items.Count)
                {
                    _slots[i].Set(data.Items[i], data.Quantity[i]);
                    _slots[i].gameObject.SetActive(true);
                    if(data.IsCraft) continue;
                    var hint = _slots[i].gameObject.AddComponent<HintStatusComponent>();
                    hint.Set(data.Items[i].Uid.Uid, _slots[i].transform, new Vector3(-45, 0, 0), HintStatusManager.HintDirection.Left);
                    // A component added at runtime with AddComponent is not injected by Zenject on
                    // its own, so it is injected here by hand.
                    _di.Inject(hint);
                }
                else
                {
                    _slots[i].gameObject.SetActive(false);
                }
            }
        }
    }
}

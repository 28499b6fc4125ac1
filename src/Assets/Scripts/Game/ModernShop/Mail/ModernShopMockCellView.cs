/*
 * A cell with no content of its own; only the base fields are shown.
 */
using DefaultNamespace.ModernShop;

namespace ModernShop.Cells
{
    public class ModernShopMockCellView : ModernShopBaseCellView
    {
        protected override void Set(Data data)
        {
        }
    }
}

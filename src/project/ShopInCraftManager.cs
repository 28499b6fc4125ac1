/*
 * Puts the shop's in-craft rubric into a view. It runs only when the view is active. It finds the
 * rubric's position in the shop data, makes two lines in the view, sets the cell widths and has
 * the shop manager fill those lines with the rubric's purchases.
 */
using ItemsPurchase;
using ModernShop.Cells;

namespace DefaultNamespace.ModernShop.ShopInCraft {
  public class ShopInCraftManager {
    private readonly ModernShopData _data;
    private readonly ModernShopManager _modernShopManager;

    public ShopInCraftManager(ModernShopData data, ModernShopManager modernShopManager) {
      _data = data;
      _modernShopManager = modernShopManager;
    }

    public void CreateShop(ShopInCraftView view) {
      if (!view.gameObject.activeSelf)
        return;
      var rubricIndex = _data.GetRubricPosition(TypeModernShopRubric.ShopInCraft);
      var lines = view.CreateLines(2);
      _modernShopManager.SetWidthCells(470f, 220f);
      _modernShopManager.OpenRubricWithPurchases(rubricIndex, lines);
    }
  }
}

/*
 * Four shop rubric kinds; Ordinary holds zero and is the default.
 */
namespace DefaultNamespace.ModernShop
{
    public enum TypeModernShopRubric
    {
        Ordinary,
        Mail,
        Soon,
        ShopInCraft
    }
}

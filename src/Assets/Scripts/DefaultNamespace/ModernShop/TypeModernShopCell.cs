/*
 * Eleven shop cell kinds numbered implicitly from zero; inserting one shifts every later value.
 */
namespace DefaultNamespace.ModernShop
{
    public enum TypeModernShopCell
    {
        Small,
        Big,
        Mail,
        MailEmpty,
        OneItem,
        Timer,
        Appwall,
        RandomSmall,
        SuperBox,
        SuperBoxFree,
        SmallFree
    }
}

/*
 * Twelve drop container kinds numbered implicitly from zero; appending keeps existing values,
 * inserting shifts them.
 */
namespace DropContainers
{
    public enum TypeDropContainers
    {
        Enemy,
        Open,
        Close,
        Close2,
        Main,
        Support_Item,
        ChristmasGiftbox1,
        ChristmasGiftbox2,
        ChristmasGiftbox3,
        ChristmasGiftbox4,
        FishingTrophies,
        SuperBox
    }
}

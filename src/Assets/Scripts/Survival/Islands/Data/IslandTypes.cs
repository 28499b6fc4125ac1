/*
 * Twenty island kinds numbered implicitly from zero; name suffixes differ from values, so
 * Sandbank10 is 12 and Tutorial, last, is 19.
 */
namespace Survival.Islands.Data
{
    public enum IslandTypes
    {
        Sandbank,
        Container,
        Sandbank2,
        Sandbank3,
        Sandbank4,
        Sandbank5,
        Sandbank6,
        Sandbank7,
        Sandbank8,
        Sandbank9,
        Container2,
        Container3,
        Sandbank10,
        ArmyTents,
        LightHouse,
        StockHouse,
        Hangar,
        Village,
        Bunker,
        Tutorial
    }
}

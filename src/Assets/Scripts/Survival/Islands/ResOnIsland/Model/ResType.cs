/*
 * Nineteen island resource kinds numbered from zero; Fern1 is 11 and Flower4, last, is 18, so an
 * insertion shifts these.
 */
namespace Survival.Islands.ResOnIsland.Model
{
    public enum ResType
    {
        Copper,
        Bauxite,
        Iron,
        Sulfur,
        Plumbum,
        Oil,
        Tree,
        Mushroom,
        Wheat,
        Reed,
        Water,
        Fern1,
        Fern2,
        Fern3,
        Fern4,
        Flower1,
        Flower2,
        Flower3,
        Flower4
    }
}

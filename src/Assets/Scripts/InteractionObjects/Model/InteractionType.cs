/*
 * Three interaction types; Simple holds zero and is the default.
 */
namespace InteractionObjects.Model
{
    public enum InteractionType
    {
        Simple,
        Npc,
        Area
    }
}

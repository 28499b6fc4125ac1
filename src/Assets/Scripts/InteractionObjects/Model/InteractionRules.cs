/*
 * Seven interaction rules; NothingDo holds zero and is the default.
 */
namespace InteractionObjects.Model
{
    public enum InteractionRules
    {
        NothingDo,
        Take,
        Give,
        EnterArea,
        Dialog,
        PopUp,
        LongUnlock
    }
}

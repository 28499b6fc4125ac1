/*
 * Three interaction action values; IWasBorn holds zero and is the default.
 */
namespace InteractionObjects.Model
{
    public enum InteractionAction
    {
        IWasBorn,
        CameToArea,
        IDestroyed
    }
}

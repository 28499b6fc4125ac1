/*
 * Single-method contract exposing a parameterless, void EndDrag call.
 */
namespace InteractionObjects.LongUnlock
{
    public interface IEndDrag
    {
        void EndDrag();
    }
}

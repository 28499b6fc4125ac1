namespace Construct.Intereface
{
    // A part of a construction that must clean up when the builder removes the construction.
    public interface IDestroyable
    {
        void OnDestroyed();
    }
}

/*
 * Lets a window manager take the value that OpenSignal<W, V> hands it.
 */
namespace Acme.Gui.Interfaces
{
    public interface IOpen<T>
    {
        void Open(T value);
    }
}

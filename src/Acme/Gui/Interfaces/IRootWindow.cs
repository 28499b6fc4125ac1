namespace Acme.Gui.Interfaces
{
    // A main section of the interface: opening it first closes every window above the scene's first one.
    public interface IRootWindow
    {
    }
}

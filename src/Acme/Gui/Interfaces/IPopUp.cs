namespace Acme.Gui.Interfaces
{
    // A window that stands over the one below it without closing it.
    public interface IPopUp
    {
    }
}

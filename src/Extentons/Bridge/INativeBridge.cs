namespace Extentons.Bridge
{
    // The bridge to the device's native push plugin.
    public interface INativeBridge
    {
    }
}

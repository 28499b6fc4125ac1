namespace Extentons.Bridge
{
    // The native bridge where there is no device: it does nothing.
    public class EditorBridge : INativeBridge
    {
    }
}

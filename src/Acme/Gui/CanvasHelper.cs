namespace Acme.Gui
{
    /// <summary>
    /// WidthCoef is 1 when the canvas has exactly the reference width.
    /// </summary>
    public static class CanvasHelper
    {
        // How much wider (or narrower) the window canvas is than the layout it was drawn for.
        public static float WidthCoef => UIHudInterface.Width / UIHudInterface.ReferenceWidth;
    }
}

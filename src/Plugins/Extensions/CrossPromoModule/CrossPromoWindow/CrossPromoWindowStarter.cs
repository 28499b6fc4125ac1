namespace Plugins.Extensions.CrossPromoModule.CrossPromoWindow
{
    // Starts the cross-promotion window on the map; the game keeps it but never asks it to show.
    public class CrossPromoWindowStarter
    {
    }
}

using Acme.Gui.Abstractions;

namespace Plugins.Extensions.CrossPromoModule.CrossPromoWindow
{
    // The window that advertises the studio's other games.
    public class CrossPromoWindowView : AbstractWindowPrefab
    {
        public override void Unlisten()
        {
        }
    }
}

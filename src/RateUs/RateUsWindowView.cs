using Acme.Gui.Abstractions;

namespace RateUs
{
    // The rate-us window; the game binds it but has no manager that opens it.
    public class RateUsWindowView : AbstractWindowPrefab
    {
        public override void Unlisten()
        {
        }
    }
}

/*
 * Manager for a window prefab that passes its view to the base manager and subscribes to no
 * controls.
 */
using UnityEngine;

namespace MainScreen
{
    public class PremiumWindowNewManager : Acme.Gui.Abstractions.AbstractWindowManager
    {
        public PremiumWindowNewManager(Acme.Gui.Interfaces.IWindowPrefab view) : base(view)
        {
        }

        public override void Listen()
        {
        }
    }
}

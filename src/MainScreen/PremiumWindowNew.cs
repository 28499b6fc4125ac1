/*
 * Window prefab with no controls bound, so Unlisten has nothing to release.
 */
using UnityEngine;
using UnityEngine.UI;

using Survival.Views.UIView;

namespace MainScreen
{
    public class PremiumWindowNew : Acme.Gui.Abstractions.AbstractWindowPrefab
    {
        public override void Unlisten()
        {
        }
    }
}

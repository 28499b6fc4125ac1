/*
 * Location panel with the fixed uid "BoatIsland". Its single button forwards clicks to the
 * callback given to Listen, and Unlisten releases it.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Map
{
    public class BoatLocationView : LocationView, ILocationView
    {
        [SerializeField]
        private UISimpleButton _button;

        public override string Uid => "BoatIsland";

        public override void Listen(Action onButton)
        {
            _button.Listen(onButton);
        }

        public override void Unlisten()
        {
            _button.Unlisten();
        }
    }
}

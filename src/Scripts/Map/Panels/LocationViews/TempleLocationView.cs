/*
 * Location panel with the fixed uid "Temple". Its single button sends clicks to the Listen
 * callback until Unlisten releases it.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Map
{
    public class TempleLocationView : LocationView, ILocationView
    {
        [SerializeField]
        private UISimpleButton _button;

        public override string Uid => "Temple";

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

/*
 * Location panel with the fixed uid "Islands". Its button forwards clicks to the callback passed
 * to Listen, and Unlisten releases it.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Map
{
    public class IslandsLocationView : LocationView, ILocationView
    {
        [SerializeField]
        private UISimpleButton _button;

        public override string Uid => "Islands";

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

/*
 * Raft location panel whose world button forwards clicks to the Listen callback. SetButtonName
 * relabels that button through the localization component on one of its children.
 */
using System;
using Acme.Localization.Components;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Map
{
    public class RaftLocationView : LocationView, ILocationView
    {
        [SerializeField]
        private UIWorldButton _button;
        private TextLocalization _text;

        public override string Uid => "Raft";

        public override void Listen(Action onButton)
        {
            _button.Listen(onButton);
            // The label component is found here, so SetButtonName must run after Listen or _text
            // is still null.
            _text = _button.GetComponentInChildren<TextLocalization>();
        }

        public override void Unlisten()
        {
            _button.Unlisten();
        }

        public void SetButtonName(string buttonUid)
        {
            _text.Set("Interface", buttonUid);
        }
    }
}

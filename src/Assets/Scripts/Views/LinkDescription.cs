/*
 * Shows a panel with a title and auto-sized text anchored at the target's position, and runs the
 * caller's callback after hiding.
 */
using Other.UISupport;
using System;
using UnityEngine;
using UnityEngine.UI;
using InteractableDescription.Enums;

namespace InteractableDescription.Views
{
    public class LinkDescription : BaseDescription
    {
        [SerializeField] private Text _title;
        [SerializeField] private AutosizeTextRect _text;
        [SerializeField] private Image _icon;

        private Coroutine _routine = null;

        private bool _movable = false;

        private Action _onHide = () => { };

        public override DescriptionType Type { get { return DescriptionType.Link; } }

        public void Init(string title, string text, Transform target,
            Action onHide = null, bool moveable = false)
        {
            _title.text = title;
            _text.Text = text;
            // A null onHide replaces the empty default, which is why Hide checks for null.
            _onHide = onHide;
            _target = target.position;
            _moveable = moveable;

            Active();
        }

        public override void Hide()
        {
            base.Hide();
            if (_onHide != null)
                _onHide();
        }
    }
}

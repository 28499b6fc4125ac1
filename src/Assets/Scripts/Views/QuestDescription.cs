/*
 * Shows a quest description with a title and auto-sized text anchored at the target, placed under
 * the HUD quest panel. It runs the caller's callback after hiding.
 */
using Acme.Gui;
using Other.UISupport;
using Survival.Views;
using System;
using UnityEngine;
using UnityEngine.UI;
using InteractableDescription.Enums;

namespace InteractableDescription.Views
{
    public class QuestDescription : BaseDescription
    {
        [SerializeField] private Text _title;
        [SerializeField] private AutosizeLayoutTextRect _text;
        public InteractableDescription.Views.Helpers.QuestStep[] Steps;
        private Coroutine _routine = null;

        private bool _movable = false;

        private Action _onHide = () => { };

        public override DescriptionType Type { get { return DescriptionType.Quest; } }

        protected override void SetTransform()
        {
            // Requires a UIHudQuestPanel in the scene; without one the lookup yields null and this
            // line throws. Passing false keeps the local layout values instead of the world
            // position.
            transform.SetParent(FindObjectOfType<UIHudQuestPanel>().transform, false);
        }

        public void Init(string title, string text, RectTransform target,
            Action onHide = null, bool moveable = false)
        {
            _title.text = title;
            _text.Text = text;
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

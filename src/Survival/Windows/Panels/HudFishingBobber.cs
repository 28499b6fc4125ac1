using System;
using Acme.Gui.Interfaces;
using Survival.Controllers;
using UnityEngine;

namespace Survival.Windows.Panels
{
    // The bobber of the fishing rod on the HUD (UIFishingBobber): it shows when a fish bites; a tap on it, or on the
    // action button, tells the rod whether the fish was caught (OnClickAction) and, every frame, whether a tap
    // now would catch it (OnCatchAction). Until the first catch the bite is an easy one.
    public class HudFishingBobber : IHud
    {
        private readonly UIFishingBobber _view;

        private bool _caught;
        private bool _fishing;

        public Action<bool> OnClickAction;
        public Action<bool> OnCatchAction;

        public HudFishingBobber(UIFishingBobber view)
        {
            _view = view;
        }

        public string Uid => "FishingBobber";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        // The bobber is on screen (and awake) with the HUD; it hides until a fish bites.
        public void Listen()
        {
            if (!_fishing)
            {
                _view.Deactivate();
            }

            _view.Listen(OnClick, OnCatch);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        public void OnFishing()
        {
            _fishing = true;
            _view.Activate();
            if (_caught)
            {
                _view.StartAnimate();
            }
            else
            {
                _view.FirstFishingAnimate();
            }
        }

        public void Act()
        {
            if (_view.gameObject.activeSelf)
            {
                _view.OnClick();
            }
        }

        public void Deactivate()
        {
            _fishing = false;
            _view.Deactivate();
        }

        private void OnClick(bool result)
        {
            _fishing = false;
            _caught |= result;
            OnClickAction?.Invoke(result);
        }

        private void OnCatch(bool result)
        {
            OnCatchAction?.Invoke(result);
        }
    }
}

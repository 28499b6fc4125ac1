using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views
{
    // The quest corner of the HUD: quest descriptions are shown under it (QuestDescription). Shade(uid) dims the
    // screen behind the quest's description; a tap on the shade reports the quest again, which lifts the shade.
    // Each time the panel comes on screen its manager is told (onActive), so that it refreshes the quests.
    public class UIHudQuestPanel : AbstractPanel
    {
        [SerializeField] private GameObject _shade;
        [SerializeField] private UISimpleButton _shadeButton;

        private Action<string> _onQuest;
        private Action _onActive;
        private string _shaded;

        public void Listen(Action<string> onQuest, Action onActive)
        {
            _onQuest = onQuest;
            _onActive = onActive;
            _shadeButton.Listen(OnShade);
            if (isActiveAndEnabled)
            {
                _onActive();
            }
        }

        public override void Unlisten()
        {
            _shadeButton.Unlisten();
            _onQuest = null;
            _onActive = null;
        }

        public void Shade(string uid)
        {
            var shade = _shaded != uid;
            _shaded = shade ? uid : null;
            _shade.SetActive(shade);
        }

        private void OnShade()
        {
            _onQuest?.Invoke(_shaded);
        }

        private void OnEnable()
        {
            _onActive?.Invoke();
        }
    }
}

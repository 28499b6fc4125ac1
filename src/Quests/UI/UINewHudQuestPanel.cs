/*
 * Show turns the button, icon and counter on or off together. NewQuest and DoneQuest switch
 * between two marks that are never both shown. A click through Listen clears both marks before
 * calling the handler, so the marks reflect only what changed since the player last opened the
 * quests.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Quests.UI
{
    // The HUD quest button: the current quest's icon and counter, a mark for a new quest and one for a done quest.
    public class UINewHudQuestPanel : AbstractPanel
    {
        [SerializeField] private UISimpleButton _questButton;
        [SerializeField] private Image _questIcon;
        [SerializeField] private Text _questCounter;
        [SerializeField] private GameObject _questNew;
        [SerializeField] private GameObject _questDone;

        public void Listen(Action onClick)
        {
            _questButton.Listen(() =>
            {
                _questNew.Deactivate();
                _questDone.Deactivate();
                onClick();
            });
        }

        public override void Unlisten()
        {
            // Drops the click handler that Listen bound; the marks keep their current state.
            _questButton.Unlisten();
        }

        public void Show(bool on)
        {
            _questButton.gameObject.SetActive(on);
            _questIcon.gameObject.SetActive(on);
            _questCounter.gameObject.SetActive(on);
        }

        public void NewQuest()
        {
            _questDone.Deactivate();
            _questNew.Activate();
        }

        public void DoneQuest()
        {
            _questNew.Deactivate();
            _questDone.Activate();
        }

        public void SetCounter(int current, int max)
        {
            // The shown count is capped at max; for example, current 5 with max 3 shows "3/3".
            _questCounter.text = string.Format("{0}/{1}", Mathf.Min(current, max), max);
        }

        public void SetQuestIcon(string icon)
        {
            // Icons come from UISupport, which gives a blank sprite named after the icon, or null
            // for a null or empty name.
            _questIcon.SetSprite(icon);
        }
    }
}

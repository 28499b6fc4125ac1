/*
 * Quest list panel that keeps a pool of sub-panels spawned from a prefab under _rootTransform and
 * reuses them across Set calls. Set grows the pool to the quest count, fills each panel with
 * localized text and quest state, and deactivates the unused ones. Listen binds each pooled
 * panel's take and show actions to callbacks carrying that panel's index. Because Listen walks
 * _panels, it must run after Set for newly spawned panels to get callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Acme.Localization.Controllers;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;

namespace Survival.Views.UIView
{
    public class UINewQuestsPanel : AbstractPanel
    {
        [SerializeField]
        private UIQuestSubPanel _questPrefab;
        [SerializeField]
        private Transform _rootTransform;

        [Inject]
        private LocalizationManager _localization;

        private List<UIQuestSubPanel> _panels = new List<UIQuestSubPanel>();


        public void Set(List<QuestsNewManager.QuestJson> quests)
        {
            
            for (int i = 0; i < quests.Count; i++)
            {
                // Panels are created but never destroyed. With 5 pooled panels and 3 quests, the
                // first 3 are reused and panels 3–4 are deactivated by the loop below.
                if (_panels.Count <= i)
                {
                    var sub = Instantiate(_questPrefab, _rootTransform, false);
                    _panels.Add(sub);
                }

                _panels[i].Activate();
                // The display number is one-based, so quest 0 shows "1".
                string index = (i + 1).ToString();
                var quest = quests[i];
                string title = _localization.Get("Quest.Description", quest.Uid, false);
                // Dots in the uid become underscores, so uid "a.b" yields "Show_a_b".
                string showUid = "Show_" + quest.Uid.Replace(".", "_");
                // Picks the first condition whose Count is still below Max, or null when every
                // condition is complete.
                QuestsNewManager.Condition conditon = quest.Conditions.FirstOrDefault(x => x.Count < x.Max);
                // The exit button shows only when an unfinished condition exists and its key
                // contains one of the three prefixes or equals the arrival key.
                bool showExitButton = conditon != null && (conditon.Key.Contains("craft.item.") || conditon.Key.Contains("Cook.") 
                    || conditon.Key.Contains("Take.") 
                    || conditon.Key.Equals("island.arrived"));
                _panels[i].Set(index, quest.Icon, title, quest.Conditions, quest.Rewards, quest.State, showUid, showExitButton);
                _panels[i].SetTexts(_localization);
            }
            for (int i = quests.Count; i < _panels.Count; i++)
            {
                _panels[i].Deactivate();
            }
        }

        public void Listen(Action<int> onTake, Action<int> onShow)
        {
            for (int i = 0; i < _panels.Count; i++)
            {
                // Copying i into a local gives each lambda its own index. A for loop shares one
                // variable, so capturing it directly would make every callback see the final
                // value.
                int bindedIndex = i;
                _panels[i].Listen(() =>
                {
                    onTake.Invoke(bindedIndex);
                }, () =>
                {
                    onShow.Invoke(bindedIndex);
                });
            }
        }

        public override void Unlisten()
        {
            foreach (var panel in _panels)
            {
                panel.Unlisten();
            }
        }

        public void ShowQuest(int index)
        {
            // Indexes at or past the pool size are ignored.
            if (index >= _panels.Count)
                return;

            // Moves the panel to the top of its parent's child list before marking it.
            _panels[index].transform.SetAsFirstSibling();
            this._panels[index].SetDoneFramework();
        }
    }
}

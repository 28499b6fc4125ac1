/*
 * Fills one quest row from plain values. Set writes the texts, the icon of the condition being
 * worked on, the progress lines and the reward cells, and chooses Take or Show by state; Listen
 * and Unlisten wire both buttons to the window's handlers, and SetTexts localises their labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Helpers;
using Acme.Localization.Controllers;
using InteractableInterface.StandartView;
using Other.UISupport;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    // One quest of the quests window (UINewQuestsPanel): its number, icon and title, the progress of its conditions,
    // its rewards, and Take (when done) or Show (a way to the place where the quest goes on).
    public class UIQuestSubPanel : MonoBehaviour
    {
        [SerializeField] private Text _index;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _title;
        [SerializeField] private Image _conditionIcon;
        [SerializeField] private Text _conditions;
        [SerializeField] private UIItemCell _rewardPrefab;
        [SerializeField] private Transform _rewardsRoot;
        [SerializeField] private GameObject _new;
        [SerializeField] private GameObject _doneFrame;
        [SerializeField] private UISimpleButton _take;
        [SerializeField] private Text _takeText;
        [SerializeField] private UISimpleButton _show;
        [SerializeField] private Text _showText;
        [SerializeField] private InteractableComponent _showInteractable;

        private readonly List<UIItemCell> _rewards = new List<UIItemCell>();

        public void Set(string index, string icon, string title, List<QuestsNewManager.Condition> conditions,
            List<QuestsNewManager.Reward> rewards, QuestsNewManager.State state, string showUid, bool showExitButton)
        {
            _index.text = index;
            _icon.SetSprite(icon);
            _title.text = title;

            // Null conditions or rewards count as empty lists, so the icon is hidden and no
            // progress lines or reward cells show.
            conditions = conditions ?? new List<QuestsNewManager.Condition>();
            // The icon follows the first condition not yet met; when all are met, it falls back to
            // the last one.
            var current = conditions.FirstOrDefault(x => x.Count < x.Max) ?? conditions.LastOrDefault();
            _conditionIcon.gameObject.SetActive(current != null);
            if (current != null)
            {
                _conditionIcon.SetSprite(current.Icon);
            }

            // There is one line per condition, with the count capped at the maximum: a count of 7
            // of 5 reads "5/5".
            _conditions.text = string.Join("\n", conditions.Select(x => $"{Math.Min(x.Count, x.Max)}/{x.Max}"));

            SetRewards(rewards ?? new List<QuestsNewManager.Reward>());

            var done = state == QuestsNewManager.State.Done;
            _new.SetActive(state == QuestsNewManager.State.New);
            // The frame is cleared on each Set, so SetDoneFramework must be called after Set to
            // keep it.
            _doneFrame.SetActive(false);
            _take.gameObject.SetActive(done);
            // Take shows only in the Done state; Show shows only while the quest is not done and
            // showExitButton is true.
            _show.gameObject.SetActive(!done && showExitButton);
            _showInteractable.SetComponentUid(showUid);
        }

        public void SetTexts(LocalizationManager localization)
        {
            _takeText.text = localization.Get("Buttons", "Take");
            _showText.text = localization.Get("Buttons", "Show");
        }

        public void Listen(Action onTake, Action onShow)
        {
            _take.Listen(onTake);
            _show.Listen(onShow);
        }

        public void Unlisten()
        {
            _take.Unlisten();
            _show.Unlisten();
        }

        // Marks the quest as the one the window was opened for.
        public void SetDoneFramework()
        {
            _doneFrame.SetActive(true);
        }

        /// <summary>
        /// Reward cells are pooled. The pool grows to the largest reward count seen, and cells
        /// beyond the current count are deactivated rather than destroyed: with 3 cells and 1
        /// reward, cells 1 and 2 are hidden.
        /// </summary>
        private void SetRewards(List<QuestsNewManager.Reward> rewards)
        {
            for (var i = 0; i < rewards.Count; i++)
            {
                if (_rewards.Count <= i)
                {
                    _rewards.Add(Instantiate(_rewardPrefab, _rewardsRoot, false));
                }

                _rewards[i].Activate();
                _rewards[i].Set(rewards[i].Cell);
            }

            for (var i = rewards.Count; i < _rewards.Count; i++)
            {
                _rewards[i].Deactivate();
            }
        }
    }
}

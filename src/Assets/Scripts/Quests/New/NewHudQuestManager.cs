/*
 * Drives the HUD button for the current quest. It registers a "UseActivity" observable with the
 * observer manager, initially true, under the name HudQuestManager looks up, and it tracks
 * shark-attack state. While either flag is true, pressing the button does nothing. Otherwise a
 * press opens the quests window, or shows a "QuestSoon" alert when the current quest's first type
 * is Last. ShowButton sets the current quest and visibility, then updates the counter and icon
 * from the quest's visible conditions.
 */
namespace Quests
{
    using System;
    using Survival;
    using UnityEngine;
    using Observer;
    using Observer.Models;
    using Acme.Gui.Interfaces;
    using Quests.UI;
    using Survival.Windows;
    using Acme.Gui.Signals;
    using Acme.Gui.Controllers;
    using Quests.Signals;
    using Survival.Signals;

    public class NewHudQuestManager : IHud, IPanel
    {
        /// <summary>
        /// Bundles the open signals for the quests window and the alert popup, obtained from the
        /// windows controller.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<QuestsManager, QuestsManager.OpenQuestPanelValue> Quests;
            public readonly OpenSignal<AlertPopupManager, string> AlertPopup;

            public Transitions(WindowsController window)
            {
                Quests = window.Window<QuestsManager, QuestsManager.OpenQuestPanelValue>();
                AlertPopup = window.Window<AlertPopupManager, string>();
            } 
        }

        public string Uid
        {
            get { return "NewHudQuestManager"; }
        }

        private readonly UINewHudQuestPanel _view;
        private readonly Transitions _transitions;
        private readonly QuestsDatabase _quests;
        private readonly QuestSignals _questSignals;
        private QuestEntry _currentQuest;
        private readonly Acme.Gui.Signals.SharkAttacked _sharkAttacked;
        private bool _isSharkAttacked;
        private bool _new;
        /// <summary>
        /// Starts true, so presses are ignored until something changes its value.
        /// </summary>
        private Observable<bool> _observableIsUseActivity = new Observable<bool>("UseActivity",true);
        private bool _isUseActivity { get { return _observableIsUseActivity.Value; } }

        public NewHudQuestManager(UINewHudQuestPanel view, Transitions transitions, QuestsDatabase quests, ObserverManager observerManager, Acme.Gui.Signals.SharkAttacked sharkAttacked, QuestSignals questSignals)
        {
            _view = view;
            _transitions = transitions;
            _quests = quests;
            _questSignals = questSignals;
            _sharkAttacked = sharkAttacked;
            // The field is passed by reference, so _isUseActivity reads whatever instance the
            // field holds after registration.
            observerManager.RegisterObservable<bool>(ref _observableIsUseActivity);
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        /// <summary>
        /// A view press always calls OnQuest(false). Exceptions from subscribing to the shark
        /// signal are logged, so Listen still completes.
        /// </summary>
        public void Listen()
        {
            _new = false;
            _view.Listen(() => OnQuest(false));
            try
            { 
            _sharkAttacked.Listen(OnSharkAttacked);
            }
            catch (Exception ex)
            {
                Debug.LogError("[NewHudQuestManager] OnSharkAttacked already been added to SharkAttack!!! Exeption = " + ex.Message);
            }
        }

        /// <summary>
        /// Mirrors Listen: subscription errors are logged instead of thrown.
        /// </summary>
        public void Unlisten()
        {
            _view.Unlisten();
            try
            {
                _sharkAttacked.Unlisten(OnSharkAttacked);
            }
            catch (Exception ex)
            {
                Debug.LogError("[NewHudQuestManager] OnSharkAttacked already been removed from SharkAttack!!! Exeption = " + ex.Message);
            }
        }

        public void SetVisible(bool on)
        {
            _view.Show(on);
        }

        public void ShowNewQuest()
        {
            SetVisible(true);
            _view.NewQuest();
        }

        public void ShowDoneQuest()
        {
            _view.DoneQuest();
        }

        /// <summary>
        /// OnQuest(true) opens nothing by itself, because a non-Last quest needs tutorDone false
        /// and a Last quest needs _new false. _new stays true, so the next press passes
        /// ShowNewQuest to the quests window, unless SetCounter or Listen clears it first.
        /// </summary>
        public void ShowNew(bool tutorDone)
        {
            _new = true;
            OnQuest(true);
        }

        private void OnQuest(bool tutorDone)
        {
            if (_isSharkAttacked)
            {
                return;
            }
            if (_isUseActivity)
            {
                return;
            }
            // Callback for the quests window; it stays a no-op unless a new quest is pending.
            Action tut = () => { };
            if (_new)
            {
                tut = ShowNewQuest;
            }
            // Only the first quest type is checked. A Last quest shows the alert on plain presses
            // and never opens the quests window.
            if (_currentQuest != null && _currentQuest.QuestTypes.Count > 0 && _currentQuest.QuestTypes[0].Type == Quest.Type.Last)
            {
                if (!_new)
                {
                    _transitions.AlertPopup.Fire("QuestSoon");
                }
            }
            else if (!tutorDone) 
            {
                _transitions.Quests.Fire(new QuestsManager.OpenQuestPanelValue(tut));
            }
        }

        private void OnSharkAttacked(bool isAttack)
        {
            _isSharkAttacked = isAttack;
        }

        /// <summary>
        /// Quiet quests hide the button and return early, leaving _currentQuest unchanged. A null
        /// entry clears the current quest but leaves the counter as it was.
        /// </summary>
        public void ShowButton(bool cond, QuestEntry questEntry)
        {
            if (cond && questEntry != null)
            {
                Quest q = _quests.Get(questEntry.Uid);
                if (q!=null && q.Quiet)
                {
                    _view.Show(false);
                    return;
                }
            }

            _currentQuest = questEntry;
            _view.Show(cond);
            if (questEntry != null)
            {
                SetCounter(questEntry);
            }
            
        }

        /// <summary>
        /// Pairs definition and entry conditions by index, which holds when the entry was built
        /// from the same Quest. For example, visible Values 3 and 2 with Counts 1 and 2 show 3 of
        /// 5. Each term is cast to int before summing, so 2.7 counts as 2. _new is cleared
        /// afterwards.
        /// </summary>
        private void SetCounter(QuestEntry questEntry)
        {
            Quest q = _quests.Get(questEntry.Uid);
            int maxC = 0;
            int i;
            for (i = 0; i < q.Conditions.Count; i++)
            {
                if (q.Conditions[i].Visible)
                {
                    maxC += (int) q.Conditions[i].Value;
                }
            }

            int currC = 0;
            for (int j = 0; j < q.Conditions.Count; j++)
            {
                if (q.Conditions[j].Visible)
                {
                    currC += (int)questEntry.Conditions[j].Count;
                }
            }

            _view.SetCounter(currC, maxC);
            ChangeQuestIcon(GetQuestIcon(q));
            _new = false;
        }

        private void ChangeQuestIcon(string icon)
        {
            _view.SetQuestIcon(icon);
        }

        /// <summary>
        /// Returns the icon of the first visible condition, or "quest" when no condition is
        /// visible.
        /// </summary>
        public string GetQuestIcon(Quest quest)
        {
            for (int i = 0; i < quest.Conditions.Count; i++)
            {
                if (quest.Conditions[i].Visible)
                {
                    return quest.Conditions[i].KeyIcon;
                }
            }
            return "quest";
        }
    }
}

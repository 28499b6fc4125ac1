/*
 * Keeps the HUD quest panel in step with started quests. Initialize takes the quest manager's
 * started list, and Refresh pairs each started entry with its database definition. Refresh then
 * fires QuestDone for entries in Finished state and stops tracking entries in Done state. A
 * QuestChange signal or activation of the panel re-runs Refresh. Clicking a quest shades it in the
 * view unless the "UseActivity" observer is true.
 */
using System;
using System.Collections.Generic;
using LoadLevelManager.Signals;
using Observer;
using Observer.Interfaces;
using Observer.Models;
using Quests.Enums;
using Quests.Signals;
using Survival;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Signals;
using Survival.Views;
using Acme.Gui.Interfaces;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using Object = UnityEngine.Object;

namespace Quests
{
    public class HudQuestManager : IHud, IInitializable, IPanel
    {
        public string Uid
        {
            get { return "HudQuestManager"; }
        }

        private readonly UIHudQuestPanel _view;
        private readonly QuestManager _questManager;
        private readonly QuestsDatabase _db;
        private readonly QuestChange _onChange;
        /// <summary>
        /// Kept in step with _quests: the two maps are keyed by the same uid and are added to and
        /// removed from together.
        /// </summary>
        private readonly Dictionary<string, QuestEntry> _questsEntries = new Dictionary<string, QuestEntry>();
        private readonly Dictionary<string, Quest> _quests = new Dictionary<string, Quest>();
        private readonly Dictionary<string, Quest> _hiddenQuests = new Dictionary<string, Quest>();
        /// <summary>
        /// Assigned in Initialize; Refresh iterates it on every call.
        /// </summary>
        private List<QuestEntry> _startedQuests = new List<QuestEntry>();
        private ObserverManager _observerManager;
        private QuestDone _questDone;
        private UnloadLevel _unLoadLevel;
        private MovementController _movement;
        private TutorialManager _tutorial;
        private bool _listen;
        private IObserverLite<bool> _useActivity;
        private bool _hasChange;

        public HudQuestManager(UIHudQuestPanel view, QuestManager questManager, QuestsDatabase db, QuestChange onChange,
            ObserverManager observerManager, QuestDone questDone, MovementController movement, TutorialManager tutorial, UnloadLevel unLoadLevel)
        {
            _view = view;
            _questManager = questManager;
            _db = db;
            _onChange = onChange;
            _observerManager = observerManager;
            _questDone = questDone;
            _unLoadLevel = unLoadLevel;
            _movement = movement;
            _tutorial = tutorial;
            _unLoadLevel.Listen(Dispose);
            _onChange.Listen(OnChange);
            // Looked up once by name; its value is read on every quest click.
            _useActivity = _observerManager.GetObserver<bool>("UseActivity");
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
        /// _listen makes Unlisten a no-op unless Listen has run since the last Unlisten.
        /// </summary>
        public void Listen()
        {
            _listen = true;
            _view.Listen(OnQuest, OnActive);
        }

        private void OnActive()
        {
            Refresh();
            _hasChange = false;
        }

        public void Initialize()
        {
            _startedQuests = _questManager.Started;
            Refresh();
        }

        /// <summary>
        /// True whenever the view object is inactive in the scene hierarchy.
        /// </summary>
        public bool IsPaused
        {
            get { return !_view.gameObject.activeInHierarchy; }
        }

        private void Dispose()
        {
            _onChange.Unlisten(OnChange);
            _unLoadLevel.Unlisten(Dispose);
        }

        public void Unlisten()
        {
            if (_listen)
            {
                _view.Unlisten();
                _listen = false;
            }
        }
        /// <summary>
        /// Runs in two passes: first it adopts new started entries, then it acts on states. A
        /// NullReferenceException partway through is logged and leaves the maps partly updated.
        /// </summary>
        public void Refresh()
        {
            try
            {
                for (int i = 0; i < _startedQuests.Count; i++)
                {
                    var q = _startedQuests[i];
                    // Tracked entries are not re-read; a uid missing from the database is skipped
                    // and tried again on the next Refresh.
                    if (!_questsEntries.ContainsKey(q.Uid))
                    {
                        Quest quest = _db.Get(q.Uid);
                        if (quest == null)
                        {
                            continue;
                        }
                        _questsEntries[q.Uid] = q;
                        _quests[q.Uid] = quest;
                    }
                }
                // Uids are collected first and acted on afterwards, because removing from
                // _questsEntries while enumerating it would throw.
                List<string> completeStates = new List<string>();
                List<string> doneStates = new List<string>();
                foreach (KeyValuePair<string, QuestEntry> kv in _questsEntries)
                {
                    var qe = kv.Value;
                    switch (qe.State)
                    {
                        case QuestState.Awake:
                            break;
                        case QuestState.Start:
                            break;
                        // Finished entries stay tracked, so QuestDone fires again on every Refresh
                        // until the entry reaches Done.
                        case QuestState.Finished:
                            doneStates.Add(qe.Uid);
                            break;
                        case QuestState.Done:
                            completeStates.Add(qe.Uid);
                            break;
                    }
                }
                foreach (string q in doneStates)
                {
                    _questDone.Fire(q);
                }
                // A Done entry that is still in _startedQuests is re-adopted by the first pass on
                // the next Refresh and then dropped again.
                foreach (string q in completeStates)
                {
                    _questsEntries.Remove(q);
                    _quests.Remove(q);
                }
            }
            catch (NullReferenceException ex)
            {
                // Only null references are caught; any other exception propagates to the caller.
                Debug.LogErrorFormat("[{0}] Refresh| {1}", GetType(), ex.Message);
            }
        }


        /// <summary>
        /// The quest uid is ignored, and any change triggers a full Refresh.
        /// </summary>
        private void OnChange(string quest)
        {
            if (_view == null)
            {
                return;
            }
            // Uses Unity's overloaded null check, which also covers a destroyed object.
            if (_view.gameObject == null)
            {
                Debug.LogErrorFormat("[{0}] OnChange _view.gameObject = null", GetType());
                return;
            }
            Refresh();
        }

        private void OnQuest(string uid)
        {
            if (_useActivity.Value)
            {
                return;
            }
            _view.Shade(uid);
        }
    }
}

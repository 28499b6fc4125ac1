/*
 * Runs a step-by-step on-screen tutorial and decides at wake-up whether quests load at once or
 * after a delay. Outside sandbox mode, a first launch sets the static IsStart flag and loads
 * quests right away, while later launches arm a 4-second timer that Update polls before loading
 * quests with IsStart cleared. StartTutorial shows the background and activates elements in array
 * order, each with a message keyed by its Uid. Next advances only when a step-done signal carries
 * the current Uid. Past the last element it unsubscribes, hides the background and records
 * "quest.first.start".
 */
using System.Collections;
using Acme.Analytics;
using Save;
using UnityEngine.UI;
using Zenject;
using Survival.Signals;
using System.Collections.Generic;
using Acme.Localization.Controllers;
using Adrvertise;
using Statistics;
using Statistics.Signals;
using Quests;
using UnityEngine;
using UE = UnityEngine;
using Acme.Helpers;

namespace Tutorial
{
    public class UITutorialView : UE.MonoBehaviour
    {
        [SerializeField]
        private UITutorialElement[] _tutorial;
        [SerializeField]
        private Image _background;

        [Inject]
        private TutorialStepDone _stepDone;
        [Inject]
        private AnalyticsManager _analytics;
        [Inject]
        private TextMessageSignals _textMessage;
        [Inject]
        private LocalizationManager _localization;
        [Inject]
        private AnalyticsRaft _analyticsRaft;
        [Inject]
        private StatisticsManager _statistics;
        [Inject]
        private StatisticsAdd _statisticsAdd;
		[Inject]
		private QuestManager _questManager;
		[Inject]
		private string _startQuest;
		[Inject]
		private QuestsDatabase _questsDb;

        /// <summary>
        /// Static, so every instance shares it; it is true only from a first-launch LoadQuests
        /// until the tutorial ends.
        /// </summary>
        public static bool IsStart { get; private set; }

        private UITutorialElement _currentElement;
        private int _currentIndex = 0;
        /// <summary>
        /// Keeps Next from being subscribed more than once.
        /// </summary>
        private bool _listen = false;
		/// <summary>
		/// Armed by LoadQuests; Update fires WaitAndStart once and then clears it.
		/// </summary>
		private bool _isCoroutine = false;
		private float _nextTimer;

        private void Awake()
        {
			// In sandbox mode quests are not loaded here; only the first-start statistic is
			// recorded.
			if (SaveGameManager.SandboxEnabled)
			{
				_statistics.OnAdd("quest.first.start", 1D);
			}
			else
			{
				LoadQuests();
			}
        }

		private void Update()
		{
			if (!_isCoroutine)
			{
				return;
			}

			// Time.time keeps advancing while the object is inactive, so a deadline passed during
			// that time fires on the first active frame.
			if (!this.gameObject.activeInHierarchy || !this.gameObject.activeSelf)
			{
				return;
			}

			if (UE.Time.time >= _nextTimer)
			{
				WaitAndStart();
				_isCoroutine = false;
				return;
			}
		}

		public void LoadQuests()
		{
            // Example: a launch count of 1 with no global entry takes the first-launch branch,
            // while a count of 2 takes the delayed branch.
            if (_statistics.Get("player.gameLaunch") > 1D || _statistics.GetGlobalEntry("player.gameLaunch") != null)
            {
                _isCoroutine = true;
                _nextTimer = UE.Time.time + 4;
            }
            else
            {
                IsStart = true;
                _questManager.Load();
            }
		}

		IEnumerator DoWaitAndStart()
		{
			yield return new WaitForSecondsRealtime(4);
			WaitAndStart();
		}

		private void WaitAndStart()
		{
			_questManager.Load();
			IsStart = false;
			_statistics.OnAdd("quest.first.start", 1D);
		}

		IEnumerator TestStart()
		{
			yield return new WaitForSecondsRealtime(0.5f);
			_stepDone.Fire("Look");
		}

		private void Start()
        {
            transform.SetAsLastSibling();
        }

        public void Listen() 
        {
            // Subscribes only before the first step has advanced, and only while IsStart is set.
            if (!_listen && IsStart && _currentIndex == 0)
            {
                _stepDone.Listen(Next);
                _listen = true;
            }
        }

        public void StartTutorial()
        {
            _analyticsRaft.StartQuest("control_left.start");
            GameObjectHelpers.Activate(_background);
            
            StartTutorial(_currentIndex);
        }

        private void Next(string uid)
        {
            // Signals for other Uids are ignored, so steps cannot be skipped.
            if (_currentElement.Uid == uid)
            {
                _currentElement.Deactivate();

                _analyticsRaft.FinishQuest("control_left.start");
                _analyticsRaft.StartQuest("control_right.start");

                _currentElement = null;
                _textMessage.Hide.Fire();

                // _currentElement must be null before this call, because StartTutorial returns
                // early while an element is active.
                StartTutorial(++_currentIndex);
            }
        }

        private void StartTutorial(int index)
        {
            if (index < _tutorial.Length)
            {
                if (_currentElement != null)
                {
                    return;
                }

                _currentElement = _tutorial[index];

                _currentElement.Activate();
                _textMessage.Show.Fire("Tutorial." + _currentElement.Uid, null);
            }
            else
            {
				// Reached past the last element, or at once if the array is empty.
				_analyticsRaft.FinishQuest("control_right.start");
                IsStart = false;
                _stepDone.Unlisten(Next);
                GameObjectHelpers.Deactivate(_background);
                _statisticsAdd.Fire("quest.first.start", 1D);
            }
        }
    }
}

/*
 * Delays opening the story window. A story start signal records the story id, and each Step call
 * adds the frame time until 1.5 seconds have passed. Then the story window opens once through
 * Transitions.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using LoadLevelManager.Signals;
using Spreadsheets.Stepables;
using Stories.Signals;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;

namespace Stories.Managers
{
	public class StoryManager : IStepable
	{
		public class Transitions
		{
			public readonly OpenSignal<StorieWindowManager, string> Story;

			public Transitions(WindowsController window)
			{
				Story = window.Window<StorieWindowManager, string>();
			}
		}


		private readonly Transitions _transitions;
		private readonly UnloadLevel _unloadLevel;
		private readonly StoriesSignals.Story _storySignals;
		private readonly ScreenStateChange _onStateChange;
		private ScreenState _state;
		private float _timer;
		private const float TimePeriod = 1.5f;
		private bool _isStoryTime;
		private string _story;


		public StoryManager(
			Transitions transitions,
			UnloadLevel unloadLevel,
			ScreenStateChange onStateChange,
			StoriesSignals.Story storySignals)
		{
			_storySignals = storySignals;
			_transitions = transitions;
			_unloadLevel = unloadLevel;
			_onStateChange = onStateChange;
			// These subscriptions are undone only in the UnloadLevel handler.
			_unloadLevel.Listen(UnloadLevel);
			_onStateChange.Listen(StateChange);
			_storySignals.Start.Listen(StartListen);
		}

		private void StateChange(ScreenState state)
		{
			_state = state;
		}

		private void StartListen(string str)
		{
			_isStoryTime = true;
			// A second start during the wait replaces the story id and keeps the time already
			// elapsed.
			_story = str;
		}

		private void UnloadLevel()
		{
			_storySignals.Start.Unlisten(StartListen);
			_onStateChange.Unlisten(StateChange);
			_unloadLevel.Unlisten(UnloadLevel);
		}

		/// <summary>
		/// Reports paused whenever the last screen state received is anything other than None.
		/// </summary>
		public bool IsPaused => _state != ScreenState.None;

		public void Step()
		{
			if (_isStoryTime)
			{
				_timer += Time.deltaTime;
				// At 60 frames per second this fires after about 90 steps; the timer then resets
				// for the next start.
				if (_timer >= TimePeriod)
				{
					_transitions.Story.Fire(_story);
					_isStoryTime = false;
					_timer = 0;
				}
			}
		}
	}
}

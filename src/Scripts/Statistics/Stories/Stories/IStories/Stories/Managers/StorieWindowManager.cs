/*
 * Shows a story as a sequence of localized steps in a window. Open picks the story, Show renders
 * the current step, and the view's next and close callbacks advance or finish it. Open must run
 * before Show.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Adrvertise;
using Stories.Models;
using Stories.ScriptableObjects;
using Stories.Views;
using Zenject;

namespace Stories.Managers
{
	public class StorieWindowManager : AbstractWindowManager, IOpen<string>, IPopUp
	{
		private readonly StorieWindowView _view;
		private readonly OnBack _onBack;
		private readonly LocalizationManager _localization;
		private readonly AnalyticsRaft _analyticsRaft;
		private readonly global::Stories.ScriptableObjects.Stories _stories;
		private int _currentStep;
		private Storie _currentStorie;
		private bool _isLast;

		public StorieWindowManager(StorieWindowView view,
			global::Stories.ScriptableObjects.Stories stories,
			OnBack onBack,
			Pause onPause,
			LocalizationManager localization,
			AnalyticsRaft analyticsRaft) : base(view)
		{
			_view = view;
			_stories = stories;
			_onBack = onBack;
			_localization = localization;
			_analyticsRaft = analyticsRaft;
		}

		public override void Listen()
		{
			_view.Listen(OnNext, OnClose);
		}
		
		public void Open(string value)
		{
			_currentStorie = _stories.GetStorie(value);
		}

		public override void Show()
		{
			OpenWindow(_currentStorie.Uid);
			base.Show();
		}

		private void OpenWindow(string value)
		{
			var header = _localization.Get(value, "Header", false);
			// Step text keys are zero-padded, so step 3 reads "Step03"; analytics numbering is
			// one-based.
			var text = _localization.Get(value, $"Step{_currentStep:D2}", false);
			var icon = _currentStorie.Steps[_currentStep].Icon;
			_analyticsRaft.OnTutorialEvent($"raft.dialog.{_currentStep + 1}");
			// This is computed before OnNext increments the step, so with three steps, pressing
			// next on step index 2 closes the window.
			_isLast = _currentStep >= _currentStorie.Steps.Length - 1;
			_view.Refresh(header, text, icon, _isLast);
		}


		private void OnNext()
		{
			_currentStep++;
			if (!_isLast) OpenWindow(_currentStorie.Uid);
			else OnClose();
		}

		private void OnClose()
		{
			_analyticsRaft.OnTutorialEvent("raft.dialog.finish");
			// Resets to the first step so the next Show starts over.
			_currentStep = 0;
			_onBack.Fire();
		}
	}
}

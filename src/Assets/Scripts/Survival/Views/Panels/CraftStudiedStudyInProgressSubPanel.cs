/*
 * Shows a running study with its remaining time and the gold and video speed-up options.
 * StartDisableTimer sets a deadline 15 seconds ahead. Update then counts that deadline down each
 * frame into _disableTimerText and toggles the speed-up blocker until the deadline passes.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Acme.Utils;
using Object = System.Object;

namespace Survival.Views.Panels
{
	public class CraftStudiedStudyInProgressSubPanel : MonoBehaviour
	{
		[SerializeField]
		private Text _timer;

		[SerializeField]
		private Text _speedUpForGoldCost;

		[SerializeField]
		private Text _speedUpForVideoCost;

		[SerializeField]
		private UISimpleButton _speedUpForVideo;

		[SerializeField]
		private UISimpleButton _speedUpForGold;

		[SerializeField]
		private GameObject _disableSpeedUp;

		[SerializeField]
		private Text _disableTimerText;

		/// <summary>
		/// Deadline in DateTime ticks; it is at or below the current time when no countdown is
		/// running.
		/// </summary>
		private long _disableTimerCounter;
		private const int DISABLE_SECONDS = 15;
		private const int MIN_SECONDS_FOR_VIDEOBUTTON = 20;
		/// <summary>
		/// Seconds left in the study, as last given to Set. It gates the video speed-up controls.
		/// </summary>
		private int _remainingTime;

		public void Listen(Action onSpeedUpForGold,
		                   Action onSpeedUpForVideo,
		                   Action onStudyComplete)
		{
			_speedUpForGold
				.Listen(onSpeedUpForGold);
			_speedUpForVideo
				.Listen(onSpeedUpForVideo);
		}

		public void StartDisableTimer()
		{
			// One second is 10,000,000 ticks, so the deadline sits 15 seconds after the call.
			_disableTimerCounter = System.DateTime.Now.Ticks + DISABLE_SECONDS * 10000000;
		}

		public void Unlisten()
		{
			_speedUpForGold.Unlisten();
			_speedUpForVideo.Unlisten();
		}

		public void ShowVideoSpeedupButton(bool show)
		{
			// Under 20 seconds left, the video button and the blocker both stay hidden.
			if(_remainingTime < MIN_SECONDS_FOR_VIDEOBUTTON)
			{
				_speedUpForVideo.gameObject.SetActive(false);
				_disableSpeedUp.SetActive(false);
				return;
			}

			_speedUpForVideo.gameObject.SetActive(false);
			// The blocker shows while the countdown runs, because show is true only after the
			// deadline.
			_disableSpeedUp.SetActive(!show);
		}

		public void SetDisableTimer(string time)
		{
			_disableTimerText.text = time;
		}

		public void Set(int timer,
		                int cost,
		                string time)
		{
			_remainingTime = timer;

			_speedUpForGoldCost.text = cost.ToString();
			_speedUpForVideoCost.text = time;
			_timer.text = TimeUtil.GetHMSFromSecons(timer);
		}

		/// <summary>
		/// Runs each frame. Once the deadline has passed it only refreshes the blocker and leaves
		/// the countdown text untouched.
		/// </summary>
		private void Update()
		{
			ShowVideoSpeedupButton(_disableTimerCounter <= System.DateTime.Now.Ticks);
			if(_disableTimerCounter <= System.DateTime.Now.Ticks)
			{
				return;
			}

			// Integer division truncates, so 14.7 seconds left shows as "14".
			SetDisableTimer(((_disableTimerCounter - System.DateTime.Now.Ticks) / 10000000).ToString());
		}
	}
}

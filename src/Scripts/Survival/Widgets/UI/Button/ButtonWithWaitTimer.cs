/*
 * Blocks clicks for _timer seconds after each accepted click, swapping the enabled and disabled
 * visuals, and polls every thirtieth frame to show the whole seconds left.
 */
using Survival.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    public class ButtonWithWaitTimer : UISimpleButton
    {
        [SerializeField]
        private int _timer;
        [SerializeField]
        private GameObject _enabledState;
        [SerializeField]
        private GameObject _disabledState;
        [SerializeField]
        private Text _timerText;

        private bool _enabled;
        private float _timerCounter;
        private int _pauseUpdate;

        protected override void Click ()
        {
            // _enabled starts false, so clicks are ignored until the first 30-frame check in
            // Update, where a zero _timerCounter re-enables the button.
            if (!_enabled)
            {
                return;
            }

            SetTimer();

            base.Click();
        }

        private void SetTimer()
        {
            // Unscaled real time keeps counting while Time.timeScale is zero.
            _timerCounter = Time.realtimeSinceStartup + _timer;
            _enabled = false;
            Show();
        }

        private void Update ()
        {
            if (_enabled)
            {
                return;
            }

            _pauseUpdate += 1;

            if (_pauseUpdate < 30)
            {
                return;
            }

            _pauseUpdate = 0;

            // The cast truncates: with _timer 10 clicked at 100.0, time 105.4 gives 4 and 109.6
            // gives 0, which re-enables the button.
            var time = (int)(_timerCounter - Time.realtimeSinceStartup);

            if (time > 0)
            {
                _timerText.text = time.ToString();
            }
            else
            {
                _enabled = true;
                Show();
            }
        }

        private void Show()
        {
            _enabledState.SetActive(_enabled);
            _disabledState.SetActive(!_enabled);
        }
    }
}

/*
 * Blinks the selection by toggling it every _blinkPeriod seconds in Update. ShowSelect restarts
 * the cycle in the lit state, or stops it.
 */
using UnityEngine;

namespace Survival.Widgets.UI.Button
{
    // A button whose selection blinks while it is shown, to draw the eye to it.
    public class UISelectorButton : UISimpleButton
    {
        [SerializeField] private float _blinkPeriod = 0.5f;

        private bool _blinking;
        private bool _lit;
        private float _time;

        public override void ShowSelect(bool select)
        {
            _blinking = select;
            _lit = select;
            _time = 0f;
            base.ShowSelect(select);
        }

        private void Update()
        {
            if (!_blinking)
            {
                return;
            }

            _time += Time.deltaTime;
            if (_time < _blinkPeriod)
            {
                return;
            }

            _time = 0f;
            _lit = !_lit;
            // The base method is called here so that the toggle does not restart the blink. With a
            // period of 0.5 seconds, the selection changes twice a second.
            base.ShowSelect(_lit);
        }
    }
}

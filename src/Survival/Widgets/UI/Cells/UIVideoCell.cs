/*
 * Video offer cell. Listen wires the show button to a callback and displays the cost, SwitchTimer
 * updates the step counter and the timer's visibility, and SetTime fills the timer text.
 */
using Other.UISupport;
using Survival.Widgets.UI.Button;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Cells_Controllers
{
    public class UIVideoCell : MonoBehaviour
    {
        [SerializeField] private UISimpleButton _showButton;
        [SerializeField] private Text _step;
        [SerializeField] private Text _timer;
        [SerializeField] private Text _cost;
        [SerializeField] private Image _button;
        private Action _oncClick;

        public void Listen(Action click, int cost)
        {
            _oncClick = click;
            _showButton.Listen(Click);
            _cost.text = cost.ToString();
        }

        public void Unlisten()
        {
            _oncClick = null;
            _showButton.Unlisten();
        }

        private void Click()
        {
            _oncClick?.Invoke();
        }

        public void SwitchTimer(int step, int maxStep)
        {
            // The timer is shown only while step is below 1, e.g. step 0 of 3 shows the timer and
            // the text 0/3.
            _timer.gameObject.SetActive(step < 1);
            _step.text = step + "/" + maxStep;
        }

        public void SetTime(string time)
        {
            _timer.text = time;
        }

        public void Activate(bool activate)
        {
            // Toggles the object that holds the button image, not the UISimpleButton itself.
            _button.gameObject.SetActive(activate);
        }
    }
}

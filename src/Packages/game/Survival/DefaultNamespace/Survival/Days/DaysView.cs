/*
 * Shows the day count and slides each state image vertically according to the sun state.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.Survival.Days {
    public class DaysView : AbstractPanel {
        [SerializeField]
        private Text _amountDays;

        [SerializeField]
        private List<Image> _states;

        public void RotateSun(float state) {
            for (var i = 0; i < _states.Count; i++) {
                // y = 96*state - 48*i + 123; at state 0, image 0 sits at 123 (gray, above 72) and
                // image 2 at 27 (white).
                var pos = 96 * state - i * 48 + 27 + 96;
                _states[i].transform.localPosition = new Vector3(_states[i].transform.localPosition.x, pos);
                _states[i].color = pos > 72 ? Color.gray : Color.white;
            }
        }
        
        public void SetDays(int amount) {
            _amountDays.text = amount.ToString();
        }
    }
}

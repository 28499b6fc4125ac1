/*
 * Listen stores two callbacks. A click on an idle, active and interactable button calls the start
 * callback at once. It then runs a coroutine that fills the image from 0 to 1 over _duration
 * seconds, resets the fill, and calls the craft callback. Unlisten or disabling the object stops
 * the coroutine and resets the fill without crafting.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Acme.Gui.Button
{
    // The craft button: a tap starts its fill (start), and when the fill is done it runs craft.
    public class UICraftButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Image _fill;
        [SerializeField] private float _duration = 0.5f;

        private Action _onStart;
        private Action _onCraft;
        private Coroutine _routine;

        public bool Playing { get; private set; }

        public void Listen(Action onStart, Action onCraft)
        {
            _onStart = onStart;
            _onCraft = onCraft;
        }

        public void Unlisten()
        {
            _onStart = null;
            _onCraft = null;
            Stop();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks during a fill are ignored, and with no craft callback to finish the fill
            // never starts.
            if (Playing || !isActiveAndEnabled || _onCraft == null)
            {
                return;
            }

            var selectable = GetComponent<Selectable>();
            if (selectable != null && !selectable.IsInteractable())
            {
                return;
            }

            _onStart?.Invoke();
            _routine = StartCoroutine(Play());
        }

        private IEnumerator Play()
        {
            Playing = true;
            var time = 0f;
            while (time < _duration)
            {
                time += Time.deltaTime;
                // With _duration 0.5 and 0.1 s frames the fill goes 0.2, 0.4 and so on, and
                // SetFill clamps a last step past 1.
                SetFill(time / _duration);
                yield return null;
            }

            // The button is idle again before the craft callback runs.
            Playing = false;
            _routine = null;
            SetFill(0f);
            _onCraft?.Invoke();
        }

        private void OnDisable()
        {
            Stop();
        }

        private void Stop()
        {
            if (_routine != null)
            {
                StopCoroutine(_routine);
                _routine = null;
            }

            Playing = false;
            SetFill(0f);
        }

        private void SetFill(float amount)
        {
            if (_fill != null)
            {
                _fill.fillAmount = Mathf.Clamp01(amount);
            }
        }
    }
}

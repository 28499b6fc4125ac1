/*
 * Shows a radial countdown. StartProgress fills the image and drains it to zero over about delay
 * seconds in fixed-update steps, restarting any countdown already running. Disabling the object
 * stops the countdown and empties the image.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIRoundProgressBar : MonoBehaviour
    {
        [SerializeField] private Image _image;

        private void Start()
        {
            _image.fillAmount = 0;
        }

        public void StartProgress(float delay)
        {
            StopAllCoroutines();
            _image.fillAmount = 1;
            StartCoroutine(DoProgress(delay));
        }

        private IEnumerator DoProgress(float delay)
        {
            while (_image.fillAmount > 0)
            {
                yield return new WaitForFixedUpdate();
                // Each fixed step removes fixedDeltaTime/delay. For example, 0.02/2 = 0.01, so a
                // 2-second delay takes about 100 steps.
                _image.fillAmount -= Time.fixedDeltaTime / delay;
            }

            _image.fillAmount = 0;
        }

        private void OnDisable()
        {
            StopAllCoroutines();
            _image.fillAmount = 0;
        }
    }
}

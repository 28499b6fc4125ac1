/*
 * Extensions that forward a Slider's value changes to a callback or remove every value-changed
 * listener from it.
 */
using System;
using UnityEngine.UI;

namespace Acme.Helpers
{
    public static class SliderHelpers
    {
        public static void ListenChange(this Slider slider, Action<float> onChange)
        {
            slider.onValueChanged.AddListener(value => onChange(value));
        }

        public static void UnlistenAll(this Slider slider)
        {
            slider.onValueChanged.RemoveAllListeners();
        }
    }
}

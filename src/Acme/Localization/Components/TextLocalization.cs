/*
 * Writes the text of its sheet and key into the Text and the TMP_Text on the same object, both if
 * both are present. It listens to the manager's Changed event only while enabled, subscribing in
 * OnEnable and unsubscribing in OnDisable, and refreshes once on every enable. Set replaces the
 * pair and refreshes at once.
 */
using Acme.Localization.Controllers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Acme.Localization.Components
{
    // Puts the localized text of (sheet, key) into the Text or TMP_Text of its object, and again after a language change.
    public class TextLocalization : MonoBehaviour
    {
        [SerializeField] private string _sheet;
        [SerializeField] private string _key;

        [Inject] private LocalizationManager _localization;

        /// <summary>
        /// An injected manager wins; otherwise the static Current is used, and with neither the
        /// label shows "sheet.key".
        /// </summary>
        private LocalizationManager Localization => _localization ?? LocalizationManager.Current;

        public void Set(string sheet, string key)
        {
            _sheet = sheet;
            _key = key;
            Refresh();
        }

        private void OnEnable()
        {
            if (Localization != null)
            {
                Localization.Changed += Refresh;
            }
            Refresh();
        }

        private void OnDisable()
        {
            if (Localization != null)
            {
                Localization.Changed -= Refresh;
            }
        }

        private void Refresh()
        {
            // A disabled component only stores what Set gave it, and OnEnable shows it later; an
            // empty key leaves the label as it is.
            if (!enabled || string.IsNullOrEmpty(_key))
            {
                return;
            }
            var text = Localization != null ? Localization.Get(_sheet, _key) : _sheet + "." + _key;
            var label = GetComponent<Text>();
            if (label != null)
            {
                label.text = text;
            }
            var tmpLabel = GetComponent<TMP_Text>();
            if (tmpLabel != null)
            {
                tmpLabel.text = text;
            }
        }
    }
}

using Acme.Localization.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Acme.Localization.Components
{
    // Puts the localized text of its serialized (sheet, key) into the UI Text of its object, and again after a language change.
    public class UiTextLocalization : MonoBehaviour
    {
        [SerializeField] private string _sheet;
        [SerializeField] private string _key;

        [Inject] private LocalizationManager _localization;

        private LocalizationManager Localization => _localization ?? LocalizationManager.Current;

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
            var label = GetComponent<Text>();
            if (!enabled || label == null || string.IsNullOrEmpty(_key))
            {
                return;
            }
            label.text = Localization != null ? Localization.Get(_sheet, _key) : _sheet + "." + _key;
        }
    }
}

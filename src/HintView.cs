/*
 * Shows one localized hint in a UI Text when the object wakes. Awake applies the saved language
 * first so the lookup uses it. It then reads the persisted hint counter and shows either a random
 * hint or the next one in order, advancing and saving the counter so each sequential view shows
 * the following hint.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Localization.Controllers;
using Acme.Localization.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Hints
{
    public class HintView : MonoBehaviour
    {
        [SerializeField]
        private Text _hint;
        [SerializeField]
        private bool _isRandom = false;

        [Inject] private IDataService _dataService;
        [Inject] private LocalizationManager _localization;
        [Inject] private ILocalizationLanguage _language;

        [Inject] private Hints _hints;

        private const string HINT_SHOW = "hint.show";
        private int _index;

        private void Awake()
        {
            Debug.Log("Survival.Hints---HintView===============>  " + this.gameObject.name);
            SetLanguage();
            Load();
            ShowNext();
        }
        private void SetLanguage()
        {
            // Skips when no saved settings exist; the stored language value is cast directly to
            // the localization enum.
            if(!this._dataService.Has("Settings.All")) return;
            var current = this._dataService.GetObject("Settings.All", (Setting.Models.GameSettings.InnerSettings)null);
            if(current == null) return;

            this._language.CurrentLanguage = (Acme.Localization.Enums.Language)current.Language;
            Debug.Log("this._language.CurrentLanguage   " + this._language.CurrentLanguage);
        }

        private void ShowNext()
        {
            // Localization keys are "Hints." followed by the hint uid.
            var uid = "Hints.";
            if (_isRandom)
            {
                uid += _hints.GetRandom();
            }
            else
            {
                // Post-increment shows the hint at the stored index and saves the next one;
                // Hints.Get wraps it around the list.
                uid += _hints.Get(_index++);
                Save();
            }

            var text = _localization.Get(uid);
            _hint.text = text;
        }

        private void Save()
        {
            _dataService.SetInt(HINT_SHOW, _index);
        }

        private void Load()
        {
            // Seeds the counter with 0 on first run so GetInt has a stored value to read.
            if (_dataService.Has(HINT_SHOW) == false)
            {
                _dataService.SetInt(HINT_SHOW, 0);
            }

            _index = _dataService.GetInt(HINT_SHOW);
        }
    }
}

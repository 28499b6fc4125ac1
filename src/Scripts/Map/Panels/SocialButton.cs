/*
 * Button that hands its Settings entry to a callback when clicked. Set stores the entry and shows
 * its icon if an icon image is assigned. Listen adds the click handler, and Unlisten removes every
 * listener on the button. Clicks are ignored until both Set and Listen have run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Map
{
    public class SocialButton : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Button _button;

        [Serializable]
        public class Settings
        {
            public string Id;
            public string Url;
            public Sprite Icon;
        }

        private Settings _settings;
        private Action<Settings> _callback;

        public void Set(Settings settings)
        {
            if (_icon != null)
            {
                _icon.sprite = settings.Icon;
            }

            _settings = settings;
        }

        public void Listen(Action<Settings> callback)
        {
            _callback = callback;
            // Each call adds another listener, so calling Listen twice without Unlisten in between
            // fires the callback twice per click.
            _button.onClick.AddListener(OnClick);
        }

        public void Unlisten()
        {
            _button.onClick.RemoveAllListeners();
            _callback = null;
        }

        private void OnClick()
        {
            if (_settings == null || _callback == null)
            {
                return;
            }

            _callback(_settings);
        }
    }
}

/*
 * Loads every text once, in the constructor, into one flat table per language and registers the
 * instance as the static Current for components with no injected reference. All Get overloads join
 * their two parts with a dot and go through Find. Setting CurrentLanguage raises the internal
 * Changed event first, which label components use to refresh, and then fires the OnLanguageChanged
 * signal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using Acme.Localization.Signals;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Acme.Localization.Controllers
{
    // Texts by key from Resources/Localization.json ({"EN": {"Sheet.Key": "text"}, "ru": {...}}; nested objects
    // are read as "Sheet.Key"). A key missing in the current language is looked up in English, then the key
    // itself is returned.
    public class LocalizationManager : ILocalization, ILocalizationInternal, ILocalizationLanguage
    {
        public const string FileName = "Localization.json";

        private readonly LocalizationSignal.OnLanguageChanged _onLanguageChanged;
        private readonly Dictionary<Language, Dictionary<string, string>> _texts = new Dictionary<Language, Dictionary<string, string>>();
        /// <summary>
        /// Keys already warned about, so each missing key is logged once at most.
        /// </summary>
        private readonly HashSet<string> _reported = new HashSet<string>();
        private Language _language = Language.EN;

        public LocalizationManager(LocalizationSignal.OnLanguageChanged onLanguageChanged)
        {
            _onLanguageChanged = onLanguageChanged;
            // Current is set before loading, and each new instance replaces the previous one.
            Current = this;
            // The file is read from disk under the application's base directory with File IO, not
            // through Unity's Resources.Load.
            Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", FileName));
        }

        internal static LocalizationManager Current { get; private set; }

        internal event Action Changed;

        public Language CurrentLanguage
        {
            get => _language;
            set
            {
                // Assigning the language that is already current fires neither event.
                if (_language == value)
                {
                    return;
                }
                _language = value;
                Changed?.Invoke();
                _onLanguageChanged.Fire();
            }
        }

        public void NextLanguage()
        {
            // Enum.GetValues lists the alias Russian as a second ru; the Contains check keeps each
            // value once, so the cycle is EN, ru, EN: from ru, (1 + 1) % 2 = 0 gives EN.
            var languages = new List<Language>();
            foreach (Language language in Enum.GetValues(typeof(Language)))
            {
                if (!languages.Contains(language))
                {
                    languages.Add(language);
                }
            }
            CurrentLanguage = languages[(languages.IndexOf(_language) + 1) % languages.Count];
        }

        public string Get(string key)
        {
            return Find(key, _language, false);
        }

        public string Get(string sheet, string key)
        {
            return Find(Join(sheet, key), _language, false);
        }

        /// <summary>
        /// The only overload that can warn; uid comes first, so ("Item", "Name") looks up
        /// "Item.Name".
        /// </summary>
        public string Get(string uid, string domain, bool warn)
        {
            return Find(Join(uid, domain), _language, warn);
        }

        public string Get(string sheet, string key, Language language)
        {
            return Find(Join(sheet, key), language, false);
        }

        /// <summary>
        /// Formats with string.Format; if the text's placeholders do not fit the values, the values
        /// are appended instead: "Score {0}" with 5 gives "Score 5", "Score {1}" with 5 gives
        /// "Score {1} 5".
        /// </summary>
        public string GetText(string key, params object[] values)
        {
            var text = Get(key);
            if (values == null || values.Length == 0)
            {
                return text;
            }
            try
            {
                return string.Format(text, values);
            }
            catch (FormatException)
            {
                return text + " " + string.Join(" ", values);
            }
        }

        /// <summary>
        /// ("Menu", "Play") gives "Menu.Play"; an empty sheet gives the key alone, an empty key the
        /// sheet alone, and both null an empty string.
        /// </summary>
        private static string Join(string sheet, string key)
        {
            if (string.IsNullOrEmpty(sheet))
            {
                return key ?? string.Empty;
            }
            return string.IsNullOrEmpty(key) ? sheet : sheet + "." + key;
        }

        /// <summary>
        /// A null key yields an empty string; a key found in neither language comes back unchanged,
        /// so a missing text shows its key.
        /// </summary>
        private string Find(string key, Language language, bool reportMissing)
        {
            if (key == null)
            {
                return string.Empty;
            }
            if (TryFind(language, key, out var text) || TryFind(Language.EN, key, out text))
            {
                return text;
            }
            if (reportMissing && _reported.Add(key))
            {
                Debug.LogWarning("[Localization] no text for \"" + key + "\"");
            }
            return key;
        }

        private bool TryFind(Language language, string key, out string text)
        {
            text = null;
            return _texts.TryGetValue(language, out var table) && table.TryGetValue(key, out text);
        }

        private void Load(string path)
        {
            // Without the file all tables stay empty and every lookup returns its key.
            if (!File.Exists(path))
            {
                Debug.LogWarning("[Localization] " + path + " not found; keys are shown as they are");
                return;
            }
            try
            {
                foreach (var language in JObject.Parse(File.ReadAllText(path)).Properties())
                {
                    // Names match case-insensitively, so "en", "RU" and "Russian" are all read,
                    // and a numeric name such as "1" also parses; unknown names and non-object
                    // values are skipped.
                    if (!Enum.TryParse(language.Name, true, out Language id) || !(language.Value is JObject texts))
                    {
                        continue;
                    }
                    // Two names for one language, such as "ru" and "Russian", fill the same table,
                    // later keys overwriting earlier ones.
                    if (!_texts.TryGetValue(id, out var table))
                    {
                        _texts[id] = table = new Dictionary<string, string>();
                    }
                    Flatten(string.Empty, texts, table);
                }
            }
            catch (Exception e)
            {
                // An error ends the load; tables filled before it stay.
                Debug.LogError("[Localization] cannot read " + path + ": " + e.Message);
            }
        }

        /// <summary>
        /// {"Menu": {"Play": "Go"}} becomes "Menu.Play" = "Go"; any non-object value is stored as
        /// its ToString text.
        /// </summary>
        private static void Flatten(string prefix, JObject texts, Dictionary<string, string> table)
        {
            foreach (var entry in texts.Properties())
            {
                var key = prefix + entry.Name;
                if (entry.Value is JObject inner)
                {
                    Flatten(key + ".", inner, table);
                }
                else
                {
                    table[key] = entry.Value.ToString();
                }
            }
        }
    }
}

/*
 * Maps pref names to storage keys. Zenject calls InstallBindings, which copies the serialized
 * pairs into a static array so that GetKey can be called from anywhere afterwards.
 */
using System;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Settings Prefs", fileName = "Settings Prefs")]
    public class SettingsPrefs : ScriptableObjectInstaller<SettingsPrefs>
    {
        [Serializable]
        public class PrefKey
        {
            public string Pref;
            public string Key;
        }

        [SerializeField] private PrefKey[] _keys;

        private static PrefKey[] _keysStatic;

        public override void InstallBindings()
        {
            _keysStatic = _keys;
        }

        public static string GetKey(string prefClass)
        {
            // Before InstallBindings has run the static array is null and Array.Find throws; a
            // missing pref logs an error and yields an empty string.
            var key = Array.Find(_keysStatic, k => k.Pref == prefClass);

            if (key == null)
            {
                Debug.LogErrorFormat("[SettingsPrefs] can't find pref = {0}", prefClass);
                return string.Empty;
            }

            return key.Key;
        }

        public void SortPrefs()
        {
            _keys = _keys.OrderBy(k => k.Pref).ToArray();
        }
    }
}

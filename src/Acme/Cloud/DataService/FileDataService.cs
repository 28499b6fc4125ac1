/*
 * Keeps the save data as a JObject in memory, which the constructor loads once from the file. The
 * typed getters convert a stored token and fall back to a default. Every setter goes through
 * Write, which skips an unchanged value and otherwise saves the whole object. Save writes a
 * temporary file and moves it over the old one. Read, parse and write errors are logged rather
 * than thrown, so callers still get a value back.
 */
using System;
using System.IO;
using Acme.Cloud.DataService.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Acme.Cloud.DataService
{
    // The save store: one JSON object {key: value} in Application.persistentDataPath/DataService.json.
    // Every change is written through to the file, so a later start finds it.
    public class FileDataService : IDataService
    {
        public const string FileName = "DataService.json";

        private readonly string _path;
        /// <summary>
        /// Starts empty so that Has and the getters work when no file exists yet.
        /// </summary>
        private JObject _data = new JObject();

        public FileDataService()
        {
            _path = Path.Combine(Application.persistentDataPath, FileName);
            Load();
        }

        public bool Has(string key)
        {
            return _data.ContainsKey(key);
        }

        public bool GetBool(string key, bool defaultValue = false) => Read(key, defaultValue);
        public void SetBool(string key, bool value) => Write(key, new JValue(value));

        public int GetInt(string key, int defaultValue = 0) => Read(key, defaultValue);
        public void SetInt(string key, int value) => Write(key, new JValue(value));

        public long GetLong(string key, long defaultValue = 0) => Read(key, defaultValue);
        public void SetLong(string key, long value) => Write(key, new JValue(value));

        public float GetFloat(string key, float defaultValue = 0f) => Read(key, defaultValue);

        public string GetString(string key, string defaultValue = "") => Read(key, defaultValue);
        public void SetString(string key, string value) => Write(key, new JValue(value));

        public T GetObject<T>(string key) => GetObject(key, default(T));

        public T GetObject<T>(string key, T defaultValue)
        {
            // A missing key and a stored null both fall back to the default; SetObject stores null
            // for a null value or an empty JSON result.
            if (!_data.TryGetValue(key, out var token) || token.Type == JTokenType.Null)
            {
                return defaultValue;
            }
            try
            {
                // The token is turned back into compact JSON text so that JsonUtility, which
                // SetObject used to write it, can fill the object's fields.
                return JsonUtility.FromJson<T>(token.ToString(Formatting.None));
            }
            catch (Exception e)
            {
                Debug.LogError("[DataService] cannot read \"" + key + "\" as " + typeof(T).Name + ": " + e.Message);
                return defaultValue;
            }
        }

        // Objects are kept as Unity's JsonUtility writes them (public and [SerializeField] fields).
        public void SetObject<T>(string key, T value)
        {
            var json = value == null ? null : JsonUtility.ToJson(value);
            // JToken.Parse keeps the value as a nested object in the file instead of an escaped
            // string.
            Write(key, string.IsNullOrEmpty(json) ? JValue.CreateNull() : JToken.Parse(json));
        }

        public void Delete(string key)
        {
            // Only removing a key that was present causes a write.
            if (_data.Remove(key))
            {
                Save();
            }
        }

        public void Clear()
        {
            _data = new JObject();
            Save();
        }

        public void Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                // The new content goes to a side file first, so a failure while writing it leaves
                // the previous save file in place.
                var temp = _path + ".tmp";
                File.WriteAllText(temp, _data.ToString(Formatting.Indented));
                if (File.Exists(_path))
                {
                    File.Delete(_path);
                }
                File.Move(temp, _path);
            }
            catch (Exception e)
            {
                Debug.LogError("[DataService] cannot write " + _path + ": " + e.Message);
            }
        }

        private T Read<T>(string key, T defaultValue)
        {
            if (!_data.TryGetValue(key, out var token) || token.Type == JTokenType.Null)
            {
                return defaultValue;
            }
            try
            {
                // Conversion follows Json.NET's rules: a stored 3 read by GetFloat gives 3f, while
                // "abc" read as an int fails, is logged, and the default is returned.
                return token.ToObject<T>();
            }
            catch (Exception e)
            {
                Debug.LogError("[DataService] cannot read \"" + key + "\" as " + typeof(T).Name + ": " + e.Message);
                return defaultValue;
            }
        }

        private void Write(string key, JToken value)
        {
            // DeepEquals compares by value, so setting 5 on a key that already holds 5 writes
            // nothing to disk.
            if (_data.TryGetValue(key, out var old) && JToken.DeepEquals(old, value))
            {
                return;
            }
            _data[key] = value;
            Save();
        }

        private void Load()
        {
            if (!File.Exists(_path))
            {
                return;
            }
            try
            {
                _data = JObject.Parse(File.ReadAllText(_path));
            }
            catch (Exception e)
            {
                Debug.LogError("[DataService] cannot parse " + _path + ", starting empty: " + e.Message);
                // The unreadable file stays on disk until the next change overwrites it.
                _data = new JObject();
            }
        }
    }
}

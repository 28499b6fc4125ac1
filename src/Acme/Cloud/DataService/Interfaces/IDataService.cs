/*
 * The key-value save store that game code reads and writes; getters take a default that is
 * returned when the key is absent, and FileDataService implements it over one JSON file.
 */
namespace Acme.Cloud.DataService.Interfaces
{
    public interface IDataService
    {
        bool Has(string key);

        bool GetBool(string key, bool defaultValue = false);
        void SetBool(string key, bool value);

        int GetInt(string key, int defaultValue = 0);
        void SetInt(string key, int value);

        long GetLong(string key, long defaultValue = 0);
        void SetLong(string key, long value);

        /// <summary>
        /// Floats can be read but have no setter here.
        /// </summary>
        float GetFloat(string key, float defaultValue = 0f);

        string GetString(string key, string defaultValue = "");
        void SetString(string key, string value);

        T GetObject<T>(string key);
        T GetObject<T>(string key, T defaultValue);
        void SetObject<T>(string key, T value);

        void Delete(string key);
        void Save();
        void Clear();
    }
}

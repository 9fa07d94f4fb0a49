using System.Text.Json;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// Saved records live in PlayerPrefs, one JSON string per key.
    /// </summary>
    internal static class Records
    {
        internal static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Returns fallback when nothing was saved under key.
        /// </summary>
        public static T Load<T>(string key, T fallback)
        {
            if (!PlayerPrefs.HasKey(key))
                return fallback;
            return JsonSerializer.Deserialize<T>(PlayerPrefs.GetString(key), jsonOptions);
        }

        public static void Save<T>(string key, T record)
        {
            PlayerPrefs.SetString(key, JsonSerializer.Serialize(record, jsonOptions));
            PlayerPrefs.Save();
        }
    }
}

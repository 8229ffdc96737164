// Stand-in for SaveGamePro (BayatGames.SaveGamePro): each key is a JSON file "<key>.json" in
// Application.persistentDataPath (System.Text.Json, public fields included).
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace BayatGames.SaveGamePro
{
    public static class SaveGame
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };

        static string PathOf(string key)
        {
            foreach (var c in Path.GetInvalidFileNameChars()) key = key.Replace(c, '_');
            return Path.Combine(Application.persistentDataPath, key + ".json");
        }

        public static void Save<T>(string key, T value)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(PathOf(key), JsonSerializer.Serialize(value, options));
        }

        // Saves at once.
        public static void SaveAsync<T>(string key, T value) => Save(key, value);

        public static T Load<T>(string key) => Load(key, default(T));

        // The default when the file is missing or unreadable.
        public static T Load<T>(string key, T defaultValue)
        {
            string path = PathOf(key);
            if (!File.Exists(path)) return defaultValue;
            try
            {
                return JsonSerializer.Deserialize<T>(File.ReadAllText(path), options);
            }
            catch (Exception e) when (e is JsonException || e is IOException || e is NotSupportedException)
            {
                Debug.LogWarning("SaveGame: cannot read " + key + ": " + e.Message);
                return defaultValue;
            }
        }

        // Deletes every saved key (PlayerPrefs has its own file and its own DeleteAll).
        public static void Clear()
        {
            if (!Directory.Exists(Application.persistentDataPath)) return;
            foreach (var file in Directory.GetFiles(Application.persistentDataPath, "*.json"))
                File.Delete(file);
        }
    }
}

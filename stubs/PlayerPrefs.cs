// Stand-in for UnityEngine.PlayerPrefs: int keys kept as JSON in one file, "PlayerPrefs.prefs" in
// Application.persistentDataPath, written on each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.prefs");

        static Dictionary<string, int> Read()
        {
            try
            {
                if (File.Exists(FilePath))
                    return JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath))
                           ?? new Dictionary<string, int>();
            }
            catch (JsonException) { }
            return new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue = 0)
            => Read().TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Rewrites the whole file on every SetInt, whereas Unity keeps changes in memory until
            // PlayerPrefs.Save is called or the application quits.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        public static void DeleteAll()
        {
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }
    }
}

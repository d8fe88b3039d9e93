// Stand-in for UnityEngine.PlayerPrefs (Unity 4 API), kept in a JSON file under the host's data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

        static string FilePath
        {
            get { return Path.Combine(Engine.DataFolder, "PlayerPrefs.json"); }
        }

        internal static void Load()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }

        static void Set(string key, object value)
        {
            values[key] = JsonSerializer.SerializeToElement(value);
            // Every set writes the whole file at once here, whereas Unity keeps changes in memory
            // and writes them only on Save or when the application quits.
            Save();
        }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(values)); }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (values.Remove(key))
            {
                Save();
            }
        }

        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            JsonElement e;
            return values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            JsonElement e;
            return values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            JsonElement e;
            return values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }
    }
}

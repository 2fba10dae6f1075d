// Stand-in for UnityEngine.Application, Screen and the PlayerPrefs file kept under
// Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        private static string _persistentDataPath;

        /// <summary>The URLs the game asked to open, newest last (there is no browser here).</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        public static string version { get; set; } = "1.0";
        /// <summary>
        /// Both values are settable and fixed by default in this stub, whereas Unity's are
        /// read-only and come from the build and the device.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        internal static bool quitRequested;

        /// <summary>A writable folder: GAME_DATA_PATH when set, else a folder under the user's data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HillClimbGame");
                    }
                    Directory.CreateDirectory(path);
                    _persistentDataPath = path;
                }
                return _persistentDataPath;
            }
            internal set
            {
                _persistentDataPath = value;
                Directory.CreateDirectory(value);
            }
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
        }

        public static void Quit()
        {
            // This only records the request and nothing closes, unlike Unity, which quits the
            // player.
            quitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The width is fixed and settable, unlike Unity, where Screen.width is read-only and
        /// reports the real screen.
        /// </summary>
        public static int width { get; set; } = 1920;
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> _values;
        private static string _file;

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (_values == null || _file != file)
                {
                    _file = file;
                    _values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
                        : new Dictionary<string, JsonElement>();
                }
                return _values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // Every set, delete and clear rewrites the whole file at once, unlike Unity, which
            // keeps changes in memory until Save or a normal quit.
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(_file ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values));
        }

        /// <summary>Forgets the values held in memory; the next read loads the file again.</summary>
        internal static void Reload()
        {
            _values = null;
        }
    }
}

// Stand-in for SunCubeStudio's LocalizationService (global, as the game calls it): English text by key from Localization/English.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public class LocalizationService
{
    private static LocalizationService instance;
    private readonly Dictionary<string, string> texts;

    public static LocalizationService Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LocalizationService();
            }
            return instance;
        }
    }

    private LocalizationService()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Localization", "English.json");
        texts = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
    }

    public string GetTextByKey(string key)
    {
        string text;
        return key != null && texts.TryGetValue(key, out text) ? text : key;
    }
}

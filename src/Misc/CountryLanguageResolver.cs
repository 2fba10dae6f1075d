/*
 * Turns the device's system language, read from Application.systemLanguage, into a two-letter
 * lowercase code. Each code names a country rather than a language: English gives "us", Arabic
 * "sa", Hebrew "il" and Japanese "jp". Any language not listed gives "unknown". The class holds no
 * state, so Resolve returns the same value on every call on a device.
 */
using UnityEngine;

public class CountryLanguageResolver : MonoBehaviour {

    public string Resolve()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                return "us";
            case SystemLanguage.Russian:
                return "ru";
            case SystemLanguage.Afrikaans:
                return "za";
            case SystemLanguage.Arabic:
                return "sa";
            case SystemLanguage.Belarusian:
                return "by";
            case SystemLanguage.Bulgarian:
                return "bg";
            // Only the general Chinese value is matched. Unity's ChineseSimplified and
            // ChineseTraditional values are not listed, so they fall through to the default.
            case SystemLanguage.Chinese:
                return "cn";
            case SystemLanguage.Czech:
                return "cz";
            case SystemLanguage.Dutch:
                return "nl";
            case SystemLanguage.Estonian:
                return "ee";
            case SystemLanguage.Finnish:
                return "fi";
            case SystemLanguage.French:
                return "fr";
            case SystemLanguage.German:
                return "de";
            case SystemLanguage.Hebrew:
                return "il";
            case SystemLanguage.Hungarian:
                return "hu";
            case SystemLanguage.Icelandic:
                return "is";
            case SystemLanguage.Indonesian:
                return "id";
            case SystemLanguage.Italian:
                return "it";
            case SystemLanguage.Japanese:
                return "jp";
            case SystemLanguage.Lithuanian:
                return "lt";
            case SystemLanguage.Norwegian:
                return "no";
            case SystemLanguage.Polish:
                return "pl";
            case SystemLanguage.Portuguese:
                return "pt";
            case SystemLanguage.Slovenian:
                return "si";
            case SystemLanguage.Spanish:
                return "es";
            case SystemLanguage.Swedish:
                return "se";
            case SystemLanguage.Thai:
                return "th";
            case SystemLanguage.Turkish:
                return "tr";
            case SystemLanguage.Ukrainian:
                return "ua";
            // Every other SystemLanguage value, including Unknown, returns the word "unknown"
            // instead of a two-letter code, so callers need to handle that string.
            default:
                return "unknown";
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

// The art the screens ask for by key: vehicle icons, level backgrounds, rank icons and country flags.
public class DataController : MonoSingleton<DataController>
{
    [Serializable]
    public class KeyedSprite
    {
        public string Key;
        public Sprite Sprite;
    }

    [SerializeField]
    private List<KeyedSprite> _vehicleIcons;
    [SerializeField]
    private List<KeyedSprite> _levelBackgrounds;
    [SerializeField]
    private List<KeyedSprite> _rankIcons;
    [SerializeField]
    private List<KeyedSprite> _countryFlags;

    public Sprite LoadVehicleIcon(string vehicleName)
    {
        return Load(_vehicleIcons, vehicleName);
    }

    public Sprite LoadLevelBackground(string levelKeyName)
    {
        return Load(_levelBackgrounds, levelKeyName);
    }

    public Sprite LoadRankIcon(string key)
    {
        return Load(_rankIcons, key);
    }

    public Sprite LoadCountryFlag(string key)
    {
        return Load(_countryFlags, key);
    }

    // The sprite under the key, else the "Default" one, else a blank placeholder (no art for it).
    private Sprite Load(List<KeyedSprite> sprites, string key)
    {
        KeyedSprite found = sprites.Find(entry => entry.Key == key) ?? sprites.Find(entry => entry.Key == "Default");

        if (found != null)
        {
            return found.Sprite;
        }
        return Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
    }
}

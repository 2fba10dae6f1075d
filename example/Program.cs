using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: plays the Unity player's part for the boot scene. It builds the boot scene's objects,
// runs frames and prints the scene the game then loads. Saved data lives in GAME_DATA_PATH, or in
// the user's data folder when that is not set.
public static class Program
{
    public static void Main()
    {
        EngineHost.Reset(scene: "Boot");
        GameObject managers = new GameObject("GameStateManager");
        managers.tag = "GameStateManager";
        managers.SetActive(false);
        managers.AddComponent<GameStateManager>();
        managers.AddComponent<GamePreferences>();
        managers.AddComponent<AudioController>();
        // The scene gives the tuning controller every part type, here with the levels of its own fume boost.
        TuningPartsController tuning = managers.AddComponent<TuningPartsController>();
        List<TuningPartSettings> parts = (List<TuningPartSettings>)EngineHost.Get(tuning, "TuningPartSettings");
        foreach (TuningPartType type in Enum.GetValues(typeof(TuningPartType)))
        {
            if (type != parts[0].Type)
            {
                parts.Add(new TuningPartSettings { Type = type, Settings = parts[0].Settings, PartDescription = parts[0].PartDescription });
            }
        }
        managers.SetActive(true);
        new GameObject("GameStart").AddComponent<GameStart>();
        EngineHost.Step(2);
        Console.WriteLine(SceneManager.GetActiveScene().name);
    }
}

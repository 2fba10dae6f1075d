using System;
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
        managers.AddComponent<GameStateManager>();
        managers.AddComponent<GamePreferences>();
        managers.AddComponent<AudioController>();
        managers.AddComponent<TuningPartsController>();
        new GameObject("GameStart").AddComponent<GameStart>();
        EngineHost.Step(2);
        Console.WriteLine(SceneManager.GetActiveScene().name);
    }
}

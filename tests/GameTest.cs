using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The host's part for one test: a fresh player with its own saved-data folder.</summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Each test gets its own folder, so saved data from one test never reaches another.
    /// </summary>
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EngineHost.Reset(DataPath);
        // The server stub keeps state between tests, so it is cleared as well.
        GameSparks.Core.GameSparksServer.Reset();
    }

    public void Dispose()
    {
        // Deletes recursively, including everything the player saved during the test.
        Directory.Delete(DataPath, true);
        // A logged exception fails the test even when every assertion passed.
        Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("Exception"));
    }

    /// <summary>Quits and starts the player again on the same saved data, in <paramref name="scene"/>.</summary>
    protected void Restart(string scene = "Boot")
    {
        EngineHost.Reset(DataPath, scene);
    }

    protected static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>A scriptable asset with the given field values, as the editor saves it: name, value, name, value …</summary>
    protected static T Asset<T>(params object[] fields) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        // Fields come in name/value pairs; an odd count throws at fields[i + 1].
        for (int i = 0; i < fields.Length; i += 2)
        {
            EngineHost.Set(asset, (string)fields[i], fields[i + 1]);
        }
        return asset;
    }

    /// <summary>The boot scene's persistent object, found by tag: GameStateManager, GamePreferences, AudioController.</summary>
    protected static GameObject Managers()
    {
        GameObject managers = new GameObject("GameStateManager");
        // The managers are found by this tag, not by name, so the tag must match.
        managers.tag = "GameStateManager";
        managers.AddComponent<GameStateManager>();
        managers.AddComponent<GamePreferences>();
        managers.AddComponent<AudioController>();
        return managers;
    }

    /// <summary>A scene's transition overlay.</summary>
    protected static TransitionEffect Transition()
    {
        GameObject overlay = new GameObject("Transition");
        overlay.AddComponent<CanvasGroup>();
        overlay.AddComponent<Animator>();
        return overlay.AddComponent<TransitionEffect>();
    }
}

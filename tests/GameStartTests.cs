/*
 * Checks which scene GameStart opens at boot: the tutorial level on a fresh save, and the main
 * menu once a played demo is saved.
 */
using SecPlayerPrefs;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameStartTests : GameTest
{
    private string Boot()
    {
        Add<GameStart>("GameStart");
        EngineHost.Step(2);
        return SceneManager.GetActiveScene().name;
    }

    [Fact]
    public void FirstStartOpensTheTutorialAndAPlayedDemoOpensTheMenuAfterARestart()
    {
        Assert.Equal("LevelDownhill", Boot());

        SecurePlayerPrefs.SetString("DemoPlayed", "notnull");
        // The restart keeps the saved data folder, so the flag survives.
        Restart();

        Assert.Equal("MainMenu", Boot());
    }
}

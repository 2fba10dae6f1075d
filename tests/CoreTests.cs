/*
 * Checks the game's core services across scene loads and restarts. Navigation calls on the game
 * state manager hide the transition overlay and, a number of steps later, load the target scene,
 * keeping the managers object while the scene's own objects go. Audio switches and GamePreferences
 * values must survive Restart and be applied again by the newly built managers. Tickets fall to
 * zero when their time stamp is from an earlier day.
 */
using System;
using System.Linq;
using EazyTools.SoundManager;
using SecPlayerPrefs;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CoreTests : GameTest
{
    [Theory]
    [InlineData("garage", "Garage")]
    [InlineData("customization", "Customizations")]
    [InlineData("tuning", "Tuning")]
    [InlineData("menu", "MainMenu")]
    [InlineData("gems", "MainMenu")]
    [InlineData("level", "LevelItaly")]
    [InlineData("exit", "Garage")]
    public void NavigationPlaysItsSoundHidesTheScreenAndLoadsTheScene(string action, string scene)
    {
        GameObject managers = Managers();
        AudioController audio = managers.GetComponent<AudioController>();
        audio.sceneTransition = new AudioClip { name = "transition" };
        TransitionEffect transition = Transition();
        EngineHost.Step(30);
        GameStateManager game = GameStateManager.Instance;
        // With Italy selected the level action loads LevelItaly; the level scene name is Level
        // followed by the selected name.
        game.SelectedLevel = "Italy";

        switch (action)
        {
            case "garage": game.OnShowGarage(); break;
            case "customization": game.OnShowCustomization(); break;
            case "tuning": game.OnShowTuning(); break;
            case "menu": game.OnShowMainMenu(); break;
            case "gems": game.OnShowGemShop(); break;
            case "level": game.OnShowLevel(); break;
            case "exit": game.OnExitToGarage(); break;
        }
        Assert.Equal("Hide", transition.GetComponent<Animator>().currentState);
        // The load is not immediate: right after the call the overlay plays Hide and the boot
        // scene is still active.
        Assert.Equal("Boot", SceneManager.GetActiveScene().name);
        // Only the five other actions are checked for the transition clip among the playing
        // sounds.
        if (action != "level" && action != "exit")
        {
            Assert.Contains(SoundManager.Audios, a => a.clip == audio.sceneTransition);
        }

        EngineHost.Step(20);

        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        // Compared with UnityEngine.Object's == rather than a null assertion, so a destroyed
        // object counts as null.
        Assert.True(managers != null, "the manager object survives the load");
        Assert.True(transition == null, "the scene's overlay went with it");
        // Only MainMenu counts as the main menu and only Garage as the garage screen; the gems
        // action also lands on MainMenu.
        Assert.Equal(scene == "MainMenu", game.IsMainMenu());
        Assert.Equal(scene == "Garage", game.IsGarageScreen());
    }

    [Fact]
    public void LevelFallsBackToBattlefieldAndRestartReloadsTheActiveScene()
    {
        Managers();
        Transition();
        EngineHost.Step(30);
        // With no level selected, OnShowLevel falls back to LevelBattlefield.
        GameStateManager.Instance.SelectedLevel = null;
        GameStateManager.Instance.OnShowLevel();
        EngineHost.Step(20);
        Assert.Equal("LevelBattlefield", SceneManager.GetActiveScene().name);

        GameObject levelObject = new GameObject("Level object");
        GameStateManager.Instance.RestartLevel();
        EngineHost.Step();
        Assert.Equal("LevelBattlefield", SceneManager.GetActiveScene().name);
        // An object made in the level is gone after RestartLevel, which shows the active scene was
        // really reloaded.
        Assert.True(levelObject == null);
    }

    [Fact]
    public void SwitchesFlipSaveAndApplyAfterARestart()
    {
        Managers();
        EngineHost.Step();
        // Both switches start on, so one toggle each turns them off and sets the global volumes to
        // 0.
        AudioController.instance.ToggleMusic();
        AudioController.instance.ToggleSound();

        Assert.False(AudioController.instance.isMusicOn);
        Assert.False(AudioController.instance.isSoundOn);
        Assert.Equal(0f, SoundManager.globalMusicVolume);
        Assert.Equal(0f, SoundManager.globalSoundsVolume);

        Restart();
        // The volumes are forced back to 1 so that the zeros checked next must come from the saved
        // switches applied at boot.
        SoundManager.globalMusicVolume = SoundManager.globalSoundsVolume = SoundManager.globalUISoundsVolume = 1f;
        Managers();
        EngineHost.Step();
        Assert.False(AudioController.instance.isMusicOn);
        Assert.False(AudioController.instance.isSoundOn);
        Assert.Equal(0f, SoundManager.globalMusicVolume);
        // The UI sounds volume follows the sound switch.
        Assert.Equal(0f, SoundManager.globalUISoundsVolume);

        AudioController.instance.ToggleMusic();
        Assert.True(AudioController.instance.isMusicOn);
        Assert.Equal(1f, SoundManager.globalMusicVolume);
    }

    [Fact]
    public void SaveDataSurvivesARestartAndIsMirroredForTheCloud()
    {
        Managers();
        GamePreferences prefs = GamePreferences.Instance;
        // Values placed in CurrentPreferenceObj are what the Add calls build on: 400 + 100 gives
        // 500 coins and 10 + 2 gives 12 gems.
        prefs.CurrentPreferenceObj[GamePreferences.COINS] = 400L; // restored from the cloud, not yet on this device
        prefs.CurrentPreferenceObj[GamePreferences.GEMS] = 10L;
        prefs.AddCoins(100);
        prefs.AddGems(2);
        Assert.Equal((500, 12), (prefs.GetCoins(), prefs.GetGems()));
        // 500 + 250 gives 750 coins and 3 + 4 gives 7 tickets, both mirrored into
        // CurrentPreferenceObj.
        prefs.SetCoins(500);
        prefs.AddCoins(250);
        prefs.SetGems(12);
        prefs.SetTickets(3);
        prefs.AddTickets(4);
        prefs.SetLevelUnlocked("Italy");
        prefs.AddTotalDistance(1200);

        Assert.Equal(7, Convert.ToInt32(prefs.CurrentPreferenceObj[GamePreferences.TICKETS]));
        Assert.Equal(750, Convert.ToInt32(prefs.CurrentPreferenceObj[GamePreferences.COINS]));
        Assert.True(prefs.CurrentPreferenceObj.ContainsKey("Italy"));

        Restart();
        Managers();
        prefs = GamePreferences.Instance;
        Assert.Equal(750, prefs.GetCoins());
        Assert.Equal(12, prefs.GetGems());
        Assert.Equal(7, prefs.GetTickets());
        Assert.True(prefs.GetLevelUnlocked("Italy"));
        // A level never unlocked reads false.
        Assert.False(prefs.GetLevelUnlocked("Jungle"));
        Assert.Equal(1200, prefs.GetTotalDistance());
    }

    [Fact]
    public void TicketsFallToZeroOnANewDay()
    {
        Managers();
        GamePreferences.Instance.AddTickets(5);
        // Backdating the tickets time stamp by a day makes the stored 5 tickets read as 0.
        SecurePlayerPrefs.SetString(GamePreferences.TICKETS_TIME_STAMP, DateTime.Now.AddDays(-1).ToString());

        Assert.Equal(0, GamePreferences.Instance.GetTickets());

        // Adding 2 after another backdated stamp gives exactly 2, counted from zero.
        SecurePlayerPrefs.SetString(GamePreferences.TICKETS_TIME_STAMP, DateTime.Now.AddDays(-1).ToString());
        GamePreferences.Instance.AddTickets(2);
        Assert.Equal(2, GamePreferences.Instance.GetTickets());
    }
}

/*
 * Drives the menu screens through xUnit tests on an engine host. Each test builds only the
 * components it needs, fills their serialized fields before they wake, steps frames, and then
 * asserts on texts, active states, animator states and saved preferences. Server replies are
 * scripted per event name through GameSparksServer before the code under test asks for them. The
 * static authentication flag is shared between tests, so the constructor clears it, and tests that
 * set it clear it again at the end.
 */
using System.Collections.Generic;
using Cinemachine;
using EazyTools.SoundManager;
using GameSparks.Core;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    public MenuTests()
    {
        GameSparksAuthenticationController.Authenticated = false;
    }

    /// <summary>
    /// Returns an inactive object, so a component added to it does not wake until the caller
    /// activates it. Dialogs built this way start hidden, and later asserts rely on that when they
    /// check activeSelf.
    /// </summary>
    private static GameObject Hidden(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The component stays hidden. Callers such as Card fill its public fields directly and leave
    /// it inactive until the code under test opens it.
    /// </summary>
    private static T Dialog<T>(string name) where T : Component => Hidden(name).AddComponent<T>();

    // A component whose fields are set before it wakes, as the scene loader does: pairs of name and value.
    private static T Scene<T>(string name, params object[] fields) where T : Component
    {
        T component = Dialog<T>(name);
        // Walks the list in steps of two, so it must hold an even number of entries, each name
        // followed by its value.
        for (int i = 0; i < fields.Length; i += 2)
        {
            EngineHost.Set(component, (string)fields[i], fields[i + 1]);
        }
        // Activation comes last, so Awake and OnEnable see every field already set.
        component.gameObject.SetActive(true);
        return component;
    }

    private static TextMeshProUGUI Text() => Add<TextMeshProUGUI>("Text");

    /// <summary>
    /// Creates a 1x1 sprite and a DataController whose list field, named by list, holds that one
    /// key and sprite. Code that looks up icons by key then finds it, and the returned sprite lets
    /// the test compare by reference.
    /// </summary>
    private static Sprite Art(string list, string key)
    {
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
        Scene<DataController>("DataController", list, new List<DataController.KeyedSprite> { new DataController.KeyedSprite { Key = key, Sprite = sprite } });
        return sprite;
    }

    /// <summary>
    /// Three cases are covered. Signed in with a reply gives the reply's position with a space
    /// group separator and its rank name. Signed in without a reply gives a dash and Offline.
    /// Signed out gives an ellipsis and Offline.
    /// </summary>
    [Theory]
    [InlineData(true, true, "#1 234", "Leader")]
    [InlineData(true, false, "-", "Offline")]
    [InlineData(false, true, "...", "Offline")]
    public void ProfilePanelShowsDistanceHighscoreAndTheRankWhenSignedIn(bool signedIn, bool serverAnswers, string rank, string title)
    {
        Managers();
        // A total of 12345 is expected back as 12 345m, grouped by thousands with a space.
        GamePreferences.Instance.AddTotalDistance(12345);
        // The two per-level bests add up to the highscore the panel shows: 300 + 1200 = 1500,
        // asserted as 1 500m in every case, whether or not the server answers.
        GamePreferences.Instance.SetPersonalBestDistance(300, "Battlefield");
        GamePreferences.Instance.SetPersonalBestDistance(1200, "Tundra");
        Sprite gold = Art("_rankIcons", "Gold");
        if (serverAnswers)
        {
            // The reply's position 1234 ends up both in the rank text and in
            // GamePreferences.LeaderboardPosition, and its icon key picks the Gold sprite
            // registered above.
            GameSparksServer.OnLogEvent("GetPlayerRankLeaderboard", request => new GSData(
                "{\"RankLeaderboardData\":{\"LeaderboardPosition\":1234,\"RankName\":\"Leader\",\"RankIconKey\":\"Gold\",\"ShortCode\":\"p1\",\"Score\":1500}}"));
        }
        GameSparksAuthenticationController.Authenticated = signedIn;
        Animator logo = Add<Animator>("Logo");
        // The connection display exists before the profile panel opens. Its logo animator is
        // asserted to fade the buttons in only when signed in.
        Scene<GameSparksConnectionVerificationDisplay>("Connecting", "_processMessageTextField", Text(), "_connectingDotsTextField", Text(), "LogoAnimator", logo);
        Image icon = Add<Image>("RankIcon");
        MainMenuDisplay menu = Scene<MainMenuDisplay>("Profile", "_rankTitleTextField", Text(), "_rankTextField", Text(), "_rankIconImageField", icon,
            "_highscoreTextField", Text(), "_drivingExperienceTextField", Text());
        EngineHost.Step();

        Assert.Equal("12 345m", menu._ScoreTextField.text);
        Assert.Equal("1 500m", menu._HighscoreTextField.text);

        // The rank is expected only after Open, and 30 frames give the scripted request time to be
        // answered.
        menu.Open();
        EngineHost.Step(30);

        Assert.Equal(rank, menu._RankTextField.text);
        Assert.Equal(title, menu._RankTitleTextField.text);
        Assert.Equal(signedIn && serverAnswers, icon.sprite == gold);
        Assert.Equal(signedIn && serverAnswers ? 1234 : 0, GamePreferences.Instance.LeaderboardPosition);
        Assert.Equal(signedIn ? "ButtonFadeIn" : "ButtonFadeOut", logo.currentState);
        GameSparksAuthenticationController.Authenticated = false;
    }

    [Fact]
    public void AdventureHeaderShowsTheTotalDistanceAndFollowsIt()
    {
        Managers();
        GamePreferences.Instance.AddTotalDistance(1500);
        AdventureScreenHeader header = Add<AdventureScreenHeader>("Header");
        header.distanceText = Text();
        EngineHost.Step();
        Assert.Equal("1 500m", header.distanceText.text);

        // Adding 250 after the first render must show up without further calls within 61 frames,
        // so the header keeps re-reading the total: 1500 + 250 = 1750.
        GamePreferences.Instance.AddTotalDistance(250);
        EngineHost.Step(61);
        Assert.Equal("1 750m", header.distanceText.text);
    }

    /// <summary>
    /// Sets the saved coins before the counter wakes, so it starts from that amount.
    /// </summary>
    private CoinCounter Wallet(int coins)
    {
        GamePreferences.Instance.SetCoins(coins);
        return Scene<CoinCounter>("Wallet", "coinText", Text(), "gemText", Text(), "coinAnimator", Add<Animator>("Coins"), "gemAnimator", Add<Animator>("Gems"));
    }

    /// <summary>
    /// Builds a level card with its unlock dialog and missing coins dialog, both hidden until the
    /// card opens them. The purchase state starts active and the development state hidden, so a
    /// test can see which one the dialog switches on. coinsPerGem is set because the missing coins
    /// dialog also shows a gem cost.
    /// </summary>
    private static AdventureLevel Card(AdventureLevel.Levels level, int cost, bool inDevelopment = false)
    {
        LevelUnlockDialog unlock = Dialog<LevelUnlockDialog>("Unlock");
        unlock.levelNameText = Text();
        unlock.costText = Text();
        unlock.purchaseState = new GameObject("Purchase");
        unlock.inDevelopmentState = Hidden("Development");
        unlock.missingCoins = Dialog<MissingCoinsDialogue>("MissingCoins");
        unlock.missingCoins.missingCoinsText = Text();
        unlock.missingCoins.gemCostText = Text();
        unlock.missingCoins.coinsPerGem = 10;
        return Scene<AdventureLevel>("Card " + level, "level", level, "unlockCost", cost, "isInDevelopment", inDevelopment, "costText", Text(),
            "lockedState", new GameObject("Locked"), "unlockedState", new GameObject("Unlocked"), "inDevelopmentState", Hidden("InDevelopment"),
            "unlockDialog", unlock, "_vehicleIconImageField", Add<Image>("Vehicle"), "_levelBestScoreTextField", Text(), "_leaderboardInfoContainer", new GameObject("Info").transform);
    }

    [Fact]
    public void LockedLevelIsBoughtWithCoinsUnlockedSavedToTheCloudAndThenOpensItsGarage()
    {
        Managers();
        Transition();
        CoinCounter wallet = Wallet(1000);
        string saved = null;
        // Captures the Details attribute of the save request, so the test can check that the
        // unlock reached the cloud save.
        GameSparksServer.OnLogEvent("SavePlayerGameData", request => { saved = (string)request.Attributes["Details"]; return null; });
        AdventureLevel italy = Card(AdventureLevel.Levels.Italy, 800);
        EngineHost.Step();
        // A card the player can afford starts locked, with its cost in white.
        Assert.True(italy.lockedState.activeSelf);
        Assert.False(italy.unlockedState.activeSelf);
        Assert.Equal("800", italy.costText.text);
        Assert.Equal(Color.white, italy.costText.color);

        italy.OnButtonPressed();
        EngineHost.Step(30);
        Assert.True(italy.unlockDialog.gameObject.activeSelf);
        Assert.Equal("Italy", italy.unlockDialog.levelNameText.text);
        Assert.Equal("800", italy.unlockDialog.costText.text);

        // The purchase is checked without stepping. 1000 - 800 = 200 coins are left in both the
        // wallet and preferences, and the card flips to unlocked at once.
        italy.unlockDialog.OnPurchaseButtonPressed();
        Assert.Equal(200, wallet.coins);
        Assert.Equal(200, GamePreferences.Instance.GetCoins());
        Assert.True(GamePreferences.Instance.GetLevelUnlocked("Italy"));
        Assert.True(italy.unlockedState.activeSelf);
        Assert.False(italy.lockedState.activeSelf);
        Assert.Contains("Italy", saved);

        // After 30 frames the dialog has closed. A second press on the now unlocked card loads the
        // Garage scene with Italy selected.
        EngineHost.Step(30);
        Assert.False(italy.unlockDialog.gameObject.activeSelf);
        italy.OnButtonPressed();
        EngineHost.Step(30);
        Assert.Equal("Garage", SceneManager.GetActiveScene().name);
        Assert.Equal("Italy", GameStateManager.Instance.SelectedLevel);
    }

    [Fact]
    public void ShortOfCoinsThePriceIsRedAndBuyingOpensTheMissingCoinsDialog()
    {
        // With 300 coins against a cost of 800 the price shows red. Buying then opens the missing
        // coins dialog showing 800 - 300 = 500, and nothing is spent.
        Managers();
        CoinCounter wallet = Wallet(300);
        AdventureLevel jungle = Card(AdventureLevel.Levels.Jungle, 800);
        EngineHost.Step();
        Assert.Equal(VariableReferences.redTextColor, jungle.costText.color);

        jungle.OnButtonPressed();
        jungle.unlockDialog.OnPurchaseButtonPressed();
        EngineHost.Step(30);

        MissingCoinsDialogue missing = jungle.unlockDialog.missingCoins;
        Assert.True(missing.gameObject.activeSelf);
        Assert.Equal("500", missing.missingCoinsText.text);
        Assert.Equal(300, wallet.coins);
        Assert.False(GamePreferences.Instance.GetLevelUnlocked("Jungle"));
        Assert.True(jungle.lockedState.activeSelf);
    }

    /// <summary>
    /// Battlefield opens with no saved unlock, Tundra through a saved unlock, and Jungle is marked
    /// in development. A cost of 5000 against an empty wallet shows that only the unlock state lets
    /// a card open its garage.
    /// </summary>
    [Theory]
    [InlineData(AdventureLevel.Levels.Battlefield, false, false)]
    [InlineData(AdventureLevel.Levels.Tundra, true, false)]
    [InlineData(AdventureLevel.Levels.Jungle, false, true)]
    public void OpenLevelsGoToTheirGarageAndALevelInDevelopmentShowsOnlyItsPreview(AdventureLevel.Levels level, bool savedUnlocked, bool inDevelopment)
    {
        Managers();
        Transition();
        Wallet(0);
        if (savedUnlocked)
        {
            GamePreferences.Instance.SetLevelUnlocked(level.ToString());
        }
        GamePreferences.Instance.SetPersonalBestDistance(4321, level.ToString());
        GamePreferences.Instance.SetPersonalBestVehicle("Buggy", level.ToString());
        Sprite buggy = Art("_vehicleIcons", "Buggy");
        AdventureLevel card = Card(level, 5000, inDevelopment);
        // The best distance 4321 and vehicle Buggy saved for the level are expected as 4 321m and
        // the Buggy sprite once the card has refreshed.
        EngineHost.Step(30);

        card.OnButtonPressed();
        EngineHost.Step(30);

        // A card in development shows its development state and opens the dialog in its
        // development view, with the purchase view off. The scene stays Boot.
        Assert.Equal(inDevelopment, card.inDevelopmentState.activeSelf);
        Assert.Equal(inDevelopment, card.unlockDialog.gameObject.activeSelf);
        Assert.Equal(inDevelopment, card.unlockDialog.inDevelopmentState.activeSelf);
        Assert.False(card.unlockDialog.purchaseState.activeSelf && inDevelopment);
        Assert.False(card.lockedState.activeSelf && inDevelopment || card.unlockedState.activeSelf && inDevelopment);
        Assert.Equal(inDevelopment ? "Boot" : "Garage", SceneManager.GetActiveScene().name);
        if (!inDevelopment)
        {
            Assert.Equal(level.ToString(), GameStateManager.Instance.SelectedLevel);
            Assert.Equal("4 321m", card._LevelBestScoreTextField.text);
            Assert.Same(buggy, card._VehicleIconImageField.sprite);
        }
    }

    /// <summary>
    /// The toggle child starts active, and the settings dialog is expected to set it from the saved
    /// switch.
    /// </summary>
    private static VolumeToggleButton Volume(VolumeToggleButton.VolumeType type)
    {
        VolumeToggleButton button = Add<VolumeToggleButton>(type.ToString());
        button.volumeType = type;
        button.toggle = new GameObject("On");
        return button;
    }

    [Fact]
    public void SettingsShowVersionIdAndSavedSwitchesFlipThemAndOpenTheLinks()
    {
        Managers();
        // Music starts off and the FPS display on in the saved settings. Sound keeps its default,
        // which the asserts show as on.
        GamePreferences.Instance.SetMusicToggle(false);
        GamePreferences.Instance.SetFPSToggle(true);
        // Device authentication returns the player ID that the settings show as ID: player-42 and
        // that the support mail carries.
        GameSparksServer.OnDeviceAuthentication(request => ("player-42", new GSData("{\"Country\":\"DE\"}")));
        Add<GameSparksAuthenticationController>("GameSparks").SendDeviceAuthentication();
        FPSCounter counter = Add<FPSCounter>("FPS");
        counter.fpsText = Text();
        SettingsDialogue settings = Dialog<SettingsDialogue>("Settings");
        settings.gameVersionText = Text();
        settings.shortCodeText = Text();
        settings.musicToggle = Volume(VolumeToggleButton.VolumeType.Music);
        settings.soundToggle = Volume(VolumeToggleButton.VolumeType.Sound);
        settings.fpsToggle = Add<SettingsToggle>("FpsSwitch");
        settings.fpsToggle.toggle = new GameObject("On");
        SettingsConnectAccount account = Add<SettingsConnectAccount>("Account");
        account.stateText = Text();
        account.disconnectedColor = Color.red;
        // Sixty frames are stepped before the FPS counter is read as 60 FPS.
        EngineHost.Step(60);
        Assert.Equal("60 FPS", counter.fpsText.text);

        settings.Show();
        Assert.Equal(Application.version, settings.gameVersionText.text);
        Assert.Equal("ID: player-42", settings.shortCodeText.text);
        Assert.False(settings.musicToggle.toggle.activeSelf);
        Assert.True(settings.soundToggle.toggle.activeSelf);
        Assert.True(settings.fpsToggle.toggle.activeSelf);
        // With no account connected, the account line reads unavailable in the configured
        // disconnected colour.
        Assert.Equal("unavailable", account.stateText.text);
        Assert.Equal(Color.red, account.stateText.color);

        // Each switch flips its saved value. The FPS display ends off, which also hides the
        // counter text, and turning sound off sets the global sound volume to 0.
        settings.musicToggle.OnButtonPressed();
        settings.soundToggle.OnButtonPressed();
        settings.OnToggleFpsDisplay();
        settings.fpsToggle.OnButtonPressed();
        Assert.True(settings.musicToggle.toggle.activeSelf);
        Assert.False(settings.soundToggle.toggle.activeSelf);
        Assert.False(settings.fpsToggle.toggle.activeSelf);
        Assert.False(counter.fpsText.gameObject.activeSelf);
        Assert.True(GamePreferences.Instance.GetMusicToggle());
        Assert.False(GamePreferences.Instance.GetSoundToggle());
        Assert.False(GamePreferences.Instance.GetFPSToggle());
        Assert.Equal(0f, SoundManager.globalSoundsVolume);

        // Both links are recorded in Application.OpenedUrls in the order they were opened.
        settings.ContactSupport();
        settings.OnLaunchURL("https://studio.example/privacy");
        Assert.Equal(new[] { "mailto:support@studio.example?subject=Adventure%20Hill%20Climb%20-%20Feedback%20%26%20Suggestions&body=Player%20ID%3A%20player-42%0ALet%20us%20know%20your%20feedback%20or%20issues%3A%0A", "https://studio.example/privacy" }, Application.OpenedUrls);
        GameSparksAuthenticationController.Authenticated = false;
    }

    /// <summary>
    /// The pause dialog starts hidden, with the CanvasGroup and Animator it drives when it shows
    /// and hides.
    /// </summary>
    private static PauseDialogue Pause()
    {
        PauseDialogue pause = Dialog<PauseDialogue>("Pause");
        pause.gameObject.AddComponent<CanvasGroup>();
        pause.gameObject.AddComponent<Animator>();
        return pause;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PauseStopsTimeAndAudioAndResumeOrRestartRunsAgain(bool restart)
    {
        // The level scene is loaded first, so a restart has a scene to reload.
        Restart("LevelItaly");
        Managers();
        AudioClip loop = new AudioClip { name = "loop" };
        AudioController.instance.PlayLevelMusic(loop);
        PauseDialogue pause = Pause();
        EngineHost.Step();
        // The level music is looked up by its clip, so its paused and finished flags can be
        // checked later.
        Audio music = SoundManager.GetMusicAudio(loop);

        // Showing the dialog freezes time with timeScale 0 and pauses the music.
        pause.OnShowDialogue();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(music.paused);
        Assert.Equal("Show", pause.GetComponent<Animator>().currentState);
        Assert.True(pause.GetComponent<CanvasGroup>().interactable);

        if (restart)
        {
            // Restart reloads the level. That destroys the dialog, which Unity's overloaded ==
            // then reports as null, and finishes the music.
            pause.OnRestartPressed();
            EngineHost.Step();
            Assert.True(pause == null, "the level was loaded again");
            Assert.Equal("LevelItaly", SceneManager.GetActiveScene().name);
            Assert.True(music.finished);
        }
        else
        {
            // Resume unpauses the music and plays Hide at once. The object is deactivated only
            // after the hide, within 61 frames.
            pause.OnResumePressed();
            Assert.False(music.paused);
            Assert.Equal("Hide", pause.GetComponent<Animator>().currentState);
            EngineHost.Step(61);
            Assert.False(pause.gameObject.activeSelf);
        }
        // Either way, time runs again at scale 1.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PauseExitEndsTheRunThroughTheGameplayController()
    {
        Restart("LevelItaly");
        Managers();
        // The HUD's pauseButton is set before it wakes. The Animator added afterwards records the
        // Hide state the exit must play.
        GameplayHudController hud = Scene<GameplayHudController>("Hud", "pauseButton", new GameObject("PauseButton"));
        hud.gameObject.AddComponent<Animator>();
        hud.gameObject.AddComponent<CanvasGroup>();
        EngineHost.Step();

        // The game over path touches each of these: the driver down banner with its three states,
        // a tagged vehicle with a driver child, the main camera with its follower and zoom, and
        // the screenshot objects.
        DriverDownHUDController banner = Dialog<DriverDownHUDController>("DriverDown");
        banner.driverDownState = new GameObject("DriverDownState");
        banner.headFlipState = new GameObject("HeadFlipState");
        banner.outOfFuelState = new GameObject("OutOfFuelState");
        GameObject vehicle = new GameObject("Vehicle") { tag = "Vehicle" };
        vehicle.AddComponent<Rigidbody2D>();
        vehicle.AddComponent<VehicleEngineSoundController>();
        vehicle.AddComponent<VehicleController>();
        PlayerController driver = Add<PlayerController>("Driver");
        driver.transform.SetParent(vehicle.transform);
        driver.playerBody = driver.gameObject.AddComponent<Rigidbody2D>();
        EngineHost.Set(driver, "vehicle", vehicle); // what its Start finds by tag
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        CameraFollower follower = camera.AddComponent<CameraFollower>();
        // The player virtual camera starts inactive, so the assert can see the exit activate it.
        follower.PlayerVCam = Hidden("PlayerVCam").AddComponent<CinemachineVirtualCamera>();
        camera.AddComponent<CameraZoom>();
        Add<ScreenCaptureHandler>("Capture");
        Add<ScreenshotCameraController>("ScreenshotCamera");
        Scene<ScreenshotDisplay>("Screenshot", "_levelTextField", Text(), "_distanceTextField", Text());
        GameplayStateController state = Add<GameplayStateController>("GameplayController");
        state.gameplayHud = hud;
        state.driverDown = banner;
        PauseDialogue pause = Pause();
        pause.stateController = state;

        pause.OnShowDialogue();
        // Exit is pressed while paused. The asserts show it restores timeScale to 1 and leaves the
        // gameplay controller in GAME_OVER.
        pause.OnExitPressed();

        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(GameplayStateController.GameState.GAME_OVER, state.gameState);
        Assert.Equal("Hide", hud.GetComponent<Animator>().currentState);
        Assert.True(banner.gameObject.activeSelf);
        // The banner appears with none of its three states active.
        Assert.False(banner.driverDownState.activeSelf || banner.headFlipState.activeSelf || banner.outOfFuelState.activeSelf);
        Assert.True(driver.isTouchedGround);
        Assert.True(camera.GetComponent<CameraZoom>().isPlayerDismounted);
        Assert.True(follower.PlayerVCam.gameObject.activeSelf);
    }

    /// <summary>
    /// The local build is 12. Only a server version above it (13) shows the update dialog; an equal
    /// or lower version, or no reply to GetBuildVersion, leaves it hidden.
    /// </summary>
    [Theory]
    [InlineData(13, true)]
    [InlineData(12, false)]
    [InlineData(11, false)]
    [InlineData(null, false)]
    public void UpdateCheckShowsTheUpdateDialogOnlyForANewerServerVersion(int? serverVersion, bool shown)
    {
        Managers();
        if (serverVersion != null)
        {
            GameSparksServer.OnLogEvent("GetBuildVersion", request => new GSData("{\"Version\":" + serverVersion + "}"));
        }
        UpdateCheckerManager manager = Add<UpdateCheckerManager>("UpdateCheck");
        manager.BuildVersion = 12;
        manager.UpdateCheckerScript = Dialog<UpdateChecker>("UpdateDialog");

        manager.GetNewestVersion();
        EngineHost.Step(30);

        Assert.Equal(shown, manager.UpdateCheckerScript.gameObject.activeSelf);
        Assert.Equal(shown ? "Show" : null, manager.UpdateCheckerScript.GetComponent<Animator>().currentState);
        // The dialog's button opens exactly one store link, whether or not the dialog was shown.
        manager.UpdateCheckerScript.OnButtonPressed();
        Assert.Equal("market://details?id=com.example.adventureracing", Assert.Single(Application.OpenedUrls));
    }

    [Fact]
    public void TooltipHintHidesAfterItsDelayAShowAgainRestartsItAndHideHidesAtOnce()
    {
        Managers();
        TooltipHint hint = Add<TooltipHint>("Hint");
        Animator animator = hint.gameObject.AddComponent<Animator>();
        EngineHost.Step();

        // The second Show at frame 120 restarts the delay. At frame 240 the hint still shows, and
        // by 301 it has hidden, so the delay is over 120 frames and at most 181, counted from the
        // last Show.
        hint.Show();
        EngineHost.Step(120);
        hint.Show();
        EngineHost.Step(120);
        Assert.Equal("Show", animator.currentState);
        EngineHost.Step(61);
        Assert.Equal("Hide", animator.currentState);

        // Hide acts without waiting. The played list has four entries, so the repeated Show at
        // frame 120 did not replay the Show state.
        hint.Show();
        hint.Hide();
        Assert.Equal(new[] { "Show", "Hide", "Show", "Hide" }, animator.played);
    }
}

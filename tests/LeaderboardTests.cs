/*
 * Exercises sign-in, cloud-save restore and the rank and level leaderboards against a scripted
 * GameSparksServer, building each scene by hand. Boards and Window wire a closed StatsDisplay with
 * Global and Local tabs the way the menu does. Ui fills every empty UI field with a child object
 * named after the field, so Child, Text and Listed can find widgets by that name. Serve scripts
 * the ranked players and records in `asked` each leaderboard short code requested. The constructor
 * and Dispose both run Statics, because the code under test keeps its flags in static fields that
 * would otherwise carry over from test to test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameSparks.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Row = GameSparks.Api.Responses.LeaderboardDataResponse._LeaderboardData;
using Tab = LeaderboardWindowDisplay.LeaderboardType;
using Kind = LeaderboardsContainerDisplay.LeaderboardDisplayType;

public class LeaderboardTests : GameTest, IDisposable
{
    /// <summary>
    /// User id the scripted server signs in with; Serve also gives it to the row at rank `mine`, so
    /// that row is the player's own.
    /// </summary>
    const string Me = "me";
    /// <summary>
    /// Shared instances, so tests can use Assert.Same to prove a row took the gold rank icon or the
    /// highlight background.
    /// </summary>
    static readonly Sprite Gold = new Sprite(), Highlight = new Sprite();
    /// <summary>
    /// Leaderboard short codes in request order, appended by Serve's leaderboard data handler;
    /// tests count its entries to see how many page loads reached the server.
    /// </summary>
    readonly List<string> asked = new List<string>();
    /// <summary>
    /// Number of upcoming "GetPlayersRanks" events to fail. Serve's handler checks refusals-- &gt;
    /// 0, so setting 1 fails only the next call; after that the counter stays at zero or below and
    /// calls succeed.
    /// </summary>
    int refusals;

    public LeaderboardTests()
    {
        Statics();
    }

    void IDisposable.Dispose()
    {
        // Statics runs before the base Dispose, so flags set during the test are reset while the
        // host still exists.
        Statics();
        Dispose();
    }

    [Fact]
    public void TheRouterReportsTheServerAndSignInStoresThePlayer()
    {
        Managers();
        GameSparksRouter router = Add<GameSparksRouter>("GameSparks");
        GameSparksAuthenticationController auth = router.gameObject.AddComponent<GameSparksAuthenticationController>();
        List<string> events = new List<string>();
        router._OnConnectionSuccess.AddListener(() => events.Add("up"));
        router._OnConnectionFailure.AddListener(() => events.Add("down"));
        auth._OnAuthenticationSuccess.AddListener(() => events.Add("signed in"));

        // Serve also scripts device sign-in as Me from country GB, which the assertions below
        // check.
        Serve(10);
        auth.SendDeviceAuthentication();
        auth.SendDeviceAuthentication();
        GameSparksServer.Clear();

        // The second SendDeviceAuthentication is expected to add no second "signed in" event, and
        // clearing the server is expected to produce "down".
        Assert.Equal(new[] { "up", "signed in", "down" }, events);
        Assert.Equal(Me, auth.UserID);
        Assert.Equal("GB", GamePreferences.Instance.PlayerCountry);
        Assert.True(GameSparksAuthenticationController.Authenticated);
    }

    [Theory]
    [InlineData(2, false)]
    [InlineData(9, true)]
    public void TheConnectingScreenRetriesSignInAndGivesUpAfterItsLimit(int refusals, bool givesUp)
    {
        Managers();
        GameSparksAuthenticationController auth = Add<GameSparksAuthenticationController>("GameSparks");
        int attempts = 0, failures = 0;
        bool gaveUp = false;
        auth._OnAuthenticationFailure.AddListener(() => failures++);
        // The pre-increment makes attempts 1..refusals throw. With refusals 2, attempts 1 and 2
        // are refused and attempt 3 signs in; with 9, every attempt the screen makes is refused.
        GameSparksServer.OnDeviceAuthentication(_ => ++attempts <= refusals ? throw new GameSparksServer.ServerError("{\"auth\":\"refused\"}") : (Me, GSData.From(new { Country = "GB" })));
        GameSparksConnectionVerificationDisplay screen = Connecting();
        ((UnityEvent)EngineHost.Get(screen, "_onConnectionFailureVerified")).AddListener(() => gaveUp = true);
        // Starts visible so the final assertion can tell the cases apart: alpha stays 1 after a
        // successful sign-in and is expected to drop to 0 once the screen gives up.
        screen.GetComponent<CanvasGroup>().alpha = 1f;

        // Twenty one-second frames give the screen time for all its retries; the theory expects it
        // to stop after four failed attempts.
        EngineHost.Step(20, 1f);

        Assert.Equal(givesUp ? 4 : 3, attempts);
        Assert.Equal(givesUp ? 4 : 2, failures);
        Assert.Equal(givesUp, gaveUp);
        Assert.Equal(!givesUp, GameSparksAuthenticationController.Authenticated);
        Assert.Equal(givesUp ? 0f : 1f, screen.GetComponent<CanvasGroup>().alpha);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AfterSignInTheCloudSaveIsRestoredOncePerSession(bool tutorialRan)
    {
        Managers().AddComponent<PlayerCustomizations>();
        GamePreferences prefs = GamePreferences.Instance;
        prefs.SetCoins(10000);
        prefs.SetLevelUnlocked("Jungle");
        DemoLevelManager.DemoRanThisSession = tutorialRan;
        GameSparksAuthenticationController auth = Add<GameSparksAuthenticationController>("GameSparks");
        Ui(Add<CoinCounter>("Wallet"));
        Ui(Add<TicketCounter>("Tickets"));
        Serve(10);
        int restores = 0, verified = 0;
        // restores++ == 0 holds only on the first call, so the first fetch fails and any later
        // fetch returns the saved coins, gems, tickets and the Tundra unlock.
        GameSparksServer.OnLogEvent("GetPlayerGameData", _ => restores++ == 0 ? throw new GameSparksServer.ServerError("{\"data\":\"busy\"}") : GSData.From(new { Data = new { Details = new { coins = 250, gems = 12, tickets = 3, Tundra = true } } }));
        GameSparksConnectionVerificationDisplay screen = Connecting();
        ((UnityEvent)EngineHost.Get(screen, "_onConnectionSuccessVerified")).AddListener(() => verified++);
        auth._OnAuthenticationSuccess.AddListener(screen.OnAuthenticated);

        // The failed first fetch is expected to leave the local 10000 coins untouched, although
        // the connection is still reported verified once.
        EngineHost.Step(3, 1f);
        Assert.Equal(1, verified);
        Assert.Equal(10000, prefs.GetCoins());
        // Two more calls and a total of two fetches: the expectation is that the retry restores
        // the save and the third call fetches nothing.
        screen.OnAuthenticated();
        screen.OnAuthenticated();

        Assert.Equal(2, restores);
        Assert.Equal(new[] { 250, 12, 3 }, new[] { prefs.GetCoins(), prefs.GetGems(), prefs.GetTickets() });
        Assert.Equal(new[] { 250, 12, 3 }, new[] { CoinCounter.instance.coins, CoinCounter.instance.gems, TicketCounter.instance.tickets });
        Assert.Equal(new[] { "250", "12", "3" }, new[] { "_coinText", "_gemText", "_ticketText" }.Select(f => ((TMP_Text)EngineHost.Get(screen, f)).text));
        Assert.True(prefs.GetLevelUnlocked("Tundra"));
        // The Jungle unlock set above is expected to survive the restore only when the tutorial
        // did not run this session.
        Assert.Equal(!tutorialRan, prefs.GetLevelUnlocked("Jungle"));
    }

    [Fact]
    public void SignedInTheRankBoardShowsThePlayersHeaderAndAPageWithTheirRowHighlighted()
    {
        StatsDisplay stats = Boards(Kind.Rank, out LeaderboardWindowDisplay global, out _);
        Serve(30);
        GamePreferences.Instance.AddTotalDistance(1500);
        // Before sign-in, opening the board is expected to leave the stats panel inactive.
        stats.OnOpenRankLeaderboardClick();
        Assert.False(stats.gameObject.activeSelf, "not signed in: offline");
        SignIn();
        // Fails the next ranks fetch, so the following open is expected to list no rows at all.
        refusals = 1;
        stats.OnOpenRankLeaderboardClick();
        Assert.Empty(Listed(global));

        stats.OnOpenRankLeaderboardClick();

        Assert.True(stats.gameObject.activeSelf);
        // Score is 10000 - mine = 9993 and is shown as "9 993m"; the 1500 total distance shows as
        // "1 500m".
        Assert.Equal(new[] { "Captain", "9 993m", "1 500m" }, new[] { stats._RankTitleTextField, stats._HighscoreTextField, stats._ScoreTextField }.Select(t => t.text));
        Assert.Same(Gold, stats._RankIconImageField.sprite);
        Assert.Equal(Names(1), Listed(global));
        // Child 2 holds rank 3, whose rank name comes from the "GetPlayersRanks" reply as "Rank" +
        // 3.
        Assert.Equal("Rank3", Text(Content(global).GetChild(2), "rankNameTextField"));
        Assert.Same(Gold, Child<Image>(Content(global).GetChild(2), "rankIconImageField").sprite);
        // Only child 6 is highlighted: it holds rank 7, the default `mine`, which is the player's
        // row.
        Assert.Equal(new[] { 6 }, Enumerable.Range(0, 10).Where(i => Child<Image>(Content(global).GetChild(i), "backgroundImageField").sprite == Highlight));
    }

    [Fact]
    public void TheLevelBoardShowsItsVehiclesAndMyStandingJumpsToThePlayer()
    {
        StatsDisplay stats = Boards(Kind.Level, out LeaderboardWindowDisplay global, out _);
        // 40 players with the player at rank 25, so the player's score is 10000 - 25 = 9975.
        Serve(40, 25);
        SignIn();
        GamePreferences.Instance.SetIsLevelPlayed("Italy");
        GamePreferences.Instance.LeaderboardPosition = 25;
        refusals = 1;
        stats.OnOpenLevelLeaderboardClick("Italy", true);
        Assert.Empty(Listed(global));

        stats.OnOpenLevelLeaderboardClick("Italy", true);

        Assert.Equal(new[] { "Italy", "Captain", "9 975m" }, new[] { stats._TitleTextField, stats._RankTitleTextField, stats._HighscoreTextField }.Select(t => t.text));
        Assert.Equal(Names(1), Listed(global));
        Assert.Equal("Police Car", Text(Content(global).GetChild(0), "vehicleNameTextField"));
        Assert.True(Child<Transform>(stats, "myStandingButton").gameObject.activeSelf);

        // The expected jump lists ranks 21 to 30: rank 25 less the BoardOffsetWhenPlayerLoaded of
        // 5 gives offset 20, and the player lands at child 4.
        global.RefreshToPlayersPosition();
        EngineHost.Step(2, 1f);

        Assert.Equal(Names(21), Listed(global));
        Assert.Same(Highlight, Child<Image>(Content(global).GetChild(4), "backgroundImageField").sprite);
        Assert.False(global.HasToCenter);
        // The data requests for this whole sequence are pinned at two, both for the Italy board.
        Assert.Equal(new[] { "ItalyLeaderboard", "ItalyLeaderboard" }, asked);
    }

    /// <summary>
    /// Each case leaves one condition unmet, either played but locked or unlocked but unplayed, and
    /// both are expected to hide the standing button and the level details.
    /// </summary>
    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void MyStandingIsOfferedOnlyForAnUnlockedPlayedLevel(bool unlocked, bool played)
    {
        StatsDisplay stats = Boards(Kind.Level, out _, out _);
        Serve(10);
        SignIn();
        if (played)
        {
            GamePreferences.Instance.SetIsLevelPlayed("Italy");
        }

        stats.OnOpenLevelLeaderboardClick("Italy", unlocked);

        Assert.False(Child<Transform>(stats, "myStandingButton").gameObject.activeSelf);
        Assert.False(Child<Transform>(stats, "levelDetailsObject").gameObject.activeSelf);
    }

    [Theory]
    [InlineData(Kind.Rank)]
    [InlineData(Kind.Level)]
    public void MyStandingBeyondTheListedRanksAddsThePlayersEntryFromTheOpenBoard(Kind kind)
    {
        StatsDisplay stats = Boards(kind, out LeaderboardWindowDisplay global, out _);
        Serve(60, 55);
        // Overrides the player's own entry for every board asked for: rank 55, score 10, vehicle
        // Quad and the board's short code as its rank name.
        GameSparksServer.OnLeaderboardEntries(r => GSData.From(r.Leaderboards.ToDictionary(board => board, board => new { userId = Me, userName = "Me", rank = 55, Score = 10, VehicleName = "Quad", RankName = board })));
        SignIn();
        GamePreferences.Instance.LeaderboardPosition = 55;
        Open(stats, kind);

        global.RefreshToPlayersPosition();
        EngineHost.Step(2, 1f);

        // The player's rank lies beyond the 40-rank MaximumEntries, so the jump is expected to
        // show the ten rows P30 to P39 with the player's entry appended as child 10.
        Assert.Equal(Names(30).Append("Me"), Listed(global));
        Transform mine = Content(global).GetChild(10);
        Assert.Equal(new[] { "55.", "10m" }, new[] { "leaderboardPositionTextField", "scoreTextField" }.Select(w => Text(mine, w)));
        Assert.Equal(kind == Kind.Rank ? "RankLeaderboard" : "Quad", Text(mine, kind == Kind.Rank ? "rankNameTextField" : "vehicleNameTextField"));

        // Scrolling to the top is expected to load the page before, P20 to P29, while the player's
        // entry stays last.
        Scroll(global, 1f);

        Assert.Equal(Names(20).Append("Me"), Listed(global));
    }

    // Each list has loaded a second page (the board holds 15 players); odd ranks play from GB, every third is VIP.
    [Theory]
    [InlineData(false, false, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15)]
    [InlineData(true, false, 1, 3, 5, 7, 9, 11, 13, 15)]
    [InlineData(false, true, 3, 6, 9, 12, 15)]
    [InlineData(true, true, 3, 9, 15)]
    public void TabsAndTheVipSwitchChooseTheListedPlayers(bool local, bool vipOnly, params int[] ranks)
    {
        StatsDisplay stats = Boards(Kind.Rank, out LeaderboardWindowDisplay global, out LeaderboardWindowDisplay localTab);
        Serve(15);
        SignIn();
        stats.OnOpenRankLeaderboardClick();
        if (vipOnly)
        {
            // ToggleVIPSort is expected to relabel the currently selected object, so a text object
            // is selected here and then checked.
            EventSystem.current = Add<EventSystem>("Event system");
            EventSystem.current.currentSelectedGameObject = Add<TextMeshProUGUI>("VIP switch").gameObject;
            stats.ToggleVIPSort();
            Assert.Equal("All Players", EventSystem.current.currentSelectedGameObject.GetComponent<TMP_Text>().text);
        }
        if (local)
        {
            global.Toggle(false);
            localTab.Toggle(true);
        }
        LeaderboardWindowDisplay shown = local ? localTab : global;

        // Scrolling to the bottom loads the second page, ranks 11 to 15, because Ranks stops at
        // the 15 players.
        Scroll(shown, 0f);

        Assert.Equal(ranks.Select(i => "P" + i), Listed(shown));
    }

    [Fact]
    public void TheVehicleFilterShowsItsNameAndReopensTheLevelBoard()
    {
        StatsDisplay stats = Boards(Kind.Level, out LeaderboardWindowDisplay global, out _);
        Serve(30);
        SignIn();
        stats.OnOpenLevelLeaderboardClick("Italy", true);
        FilterControllerString filter = (FilterControllerString)global._VehicleFilterController;

        filter.SetFilteringValue("Police Car");
        // Changing the filter is expected to request the Italy board again, which makes the two
        // entries asserted in `asked`.
        stats.OnFilterChange();
        EngineHost.Step();

        Assert.Equal("Police Car", filter.vehicleText.text);
        Assert.Equal(new[] { "ItalyLeaderboard", "ItalyLeaderboard" }, asked);
        Assert.Equal(Names(1), Listed(global));
        // An empty filter value is expected to restore the "All vehicles" label.
        filter.SetFilteringValue(string.Empty);
        Assert.Equal("All vehicles", filter.vehicleText.text);
    }

    [Fact]
    public void ScrollingLoadsTheNextAndPreviousPagesAndTrimsRowsFarOffScreen()
    {
        StatsDisplay stats = Boards(Kind.Rank, out LeaderboardWindowDisplay global, out _);
        Serve(45);
        SignIn();
        stats.OnOpenRankLeaderboardClick();

        // Each pair is (scroll position, first rank expected). Position 0 is the bottom and 1 the
        // top, and every expected list holds exactly ten rows. Three scrolls down move the window
        // to 11, 21 and 31; scrolls up return it to 21, 11 and 1, and one more at the top stays at
        // 1.
        foreach ((float y, int first) in new[] { (0f, 11), (0f, 21), (0f, 31), (1f, 21), (1f, 11), (1f, 1), (1f, 1) })
        {
            Scroll(global, y);
            Assert.Equal(Names(first), Listed(global));
        }
    }

    [Theory]
    [InlineData(Kind.Rank, "rankNameTextField", "Captain")]
    [InlineData(Kind.Level, "vehicleNameTextField", "Police Car")]
    public void ThePinnedRowShowsThePlayersOwnEntryForTheOpenBoard(Kind kind, string widget, string shown)
    {
        StatsDisplay stats = Boards(kind, out _, out _);
        Serve(30);
        SignIn();

        Open(stats, kind);

        Transform pinned = stats.transform.Cast<Transform>().First(t => t.name == "Pinned");
        // The pinned row takes Serve's `entry`: position 7, nickname P7, score 9993 and either the
        // rank name or the vehicle name.
        Assert.Equal(new[] { "7.", "P7", "9 993m", shown }, new[] { "leaderboardPositionTextField", "nicknameTextField", "scoreTextField", widget }.Select(w => Text(pinned, w)));
    }

    [Fact]
    public void ARunsScoreReachesTheLevelBoardAndTheLevelCardShowsItOnAnotherDevice()
    {
        Dictionary<string, long> board = new Dictionary<string, long>();
        // Records the last score sent for each level key; the attributes arrive as long values,
        // and the handler returns null as the reply data.
        GameSparksServer.OnLogEvent(SetLevelLeaderboardScoreRequest.EVENT_KEY, r => { board[(string)r.Attributes["LevelKeyName"]] = (long)r.Attributes["Score"]; return null; });
        // GetValueOrDefault gives 0 for a level that was never scored.
        GameSparksServer.OnLogEvent(GetPlayerLevelLeaderboardRequest.EVENT_KEY, r => GSData.From(new { LevelLeaderboardData = new { Score = board.GetValueOrDefault((string)r.Attributes["LevelKeyName"]) } }));
        GameSparksServer.OnDeviceAuthentication(_ => (Me, GSData.From(new { Country = "GB" })));
        Managers();
        GameStateManager.Instance.SelectedLevel = "Battlefield";
        Vehicle();
        // The run's distance, 1234, is expected to reach the Battlefield entry of `board` through
        // the game-over screen.
        DistanceTracker.DistanceReached = 1234;
        Ui(Add<GameoverController>("Game over")).ShowGameOverScreen();
        Assert.Equal(1234L, board["Battlefield"]);

        // Resets the host onto a new data path, so the second half starts with no local save, as
        // on another device.
        EngineHost.Reset(System.IO.Path.Combine(DataPath, "another device"));
        Managers();
        Add<GameSparksAuthenticationController>("GameSparks");
        Add<DataController>("Data");
        SignIn();
        AdventureLevel card = Ui(Add<AdventureLevel>("Battlefield card"));
        // Swaps in a fresh container object, which the last assertion expects to be activated.
        EngineHost.Set(card, "_leaderboardInfoContainer", new GameObject("Best on the board").transform);
        EngineHost.Step();

        Assert.Equal("0m", card._LevelBestScoreTextField.text);
        Assert.True(card._LeaderboardInfoContainer.gameObject.activeSelf);
    }

    [Fact]
    public void AFinnishDeviceNamesFinlandAsThePlayersCountry()
    {
        // Statics sets the language back to English after the test.
        Application.systemLanguage = SystemLanguage.Finnish;

        Assert.Equal("fi", Add<CountryLanguageResolver>("Country").Resolve());
    }

    static void SignIn()
    {
        // Goes through the controller's Instance, so a GameSparksAuthenticationController must
        // already be added to the scene.
        GameSparksAuthenticationController.Instance.SendDeviceAuthentication();
    }

    // The board's button, as the main menu's (rank) or a level card's (level, unlocked) is wired.
    static void Open(StatsDisplay stats, Kind kind)
    {
        if (kind == Kind.Rank)
            stats.OnOpenRankLeaderboardClick();
        else
            stats.OnOpenLevelLeaderboardClick("Italy", true);
    }

    static void Scroll(LeaderboardWindowDisplay window, float y)
    {
        // Holds mouse button 0 down, raises the scroll rect's change event at vertical position y,
        // then steps one frame.
        EngineHost.Mouse(0, true);
        ((ScrollRect)EngineHost.Get(window, "_scrollRect")).onValueChanged.Invoke(new Vector2(0f, y));
        EngineHost.Step();
    }

    // The menu's boards as the scene holds them: sign-in, art, the router with its row prefabs, and a closed
    // StatsDisplay whose opening opens its Global tab and the player's pinned row; Local is the other tab.
    static StatsDisplay Boards(Kind kind, out LeaderboardWindowDisplay global, out LeaderboardWindowDisplay local)
    {
        Managers();
        Add<GameSparksAuthenticationController>("GameSparks");
        // Maps the "gold" key that Serve sends as RankIconKey to the Gold sprite.
        EngineHost.Set(Add<DataController>("Data"), "_rankIcons", new List<DataController.KeyedSprite> { new DataController.KeyedSprite { Key = "gold", Sprite = Gold } });
        LeaderboardRouter router = Add<LeaderboardRouter>("Router");
        // Row prefabs get a RectTransform before the display component, and Ui gives them the
        // named text and image children that Listed and Text read.
        EngineHost.Set(router, "_rankLeaderboardDisplayPrefab", Ui(EngineHost.Prefab("Rank row").AddComponent<RectTransform>().gameObject.AddComponent<RankLeaderboardDisplay>()));
        EngineHost.Set(router, "_levelLeaderboardDisplayPrefab", Ui(EngineHost.Prefab("Level row").AddComponent<RectTransform>().gameObject.AddComponent<LevelLeaderboardDisplay>()));
        EngineHost.Set(router, "_backgroundHighlight", Highlight);
        StatsDisplay stats = Ui(Add<StatsDisplay>("Stats"));
        EngineHost.Set(stats, "_leaderboardDisplayType", kind);
        global = Window(stats, kind, Tab.Global);
        local = Window(stats, kind, Tab.Local);
        // Local starts hidden; the tab test switches the tabs with Toggle.
        local.gameObject.SetActive(false);
        Component pinned = kind == Kind.Rank ? Ui(Add<PlayerRankLeaderboardDisplay>("Pinned")) : Ui(Add<PlayerLevelLeaderboardDisplay>("Pinned"));
        pinned.transform.SetParent(stats.transform);
        UnityEvent onOpen = (UnityEvent)EngineHost.Get(stats, "_onOpen");
        onOpen.AddListener(global.Open);
        // The pinned row is one of two types with separate Open methods, so the pattern match
        // picks the matching listener.
        onOpen.AddListener(pinned is PlayerRankLeaderboardDisplay rank ? rank.Open : ((PlayerLevelLeaderboardDisplay)pinned).Open);
        // Left inactive so that tests can check whether opening it succeeded.
        stats.gameObject.SetActive(false);
        return stats;
    }

    // One tab: its scrolling list of 10-row pages (at most 40 ranks), and the vehicle filter on a level board.
    static LeaderboardWindowDisplay Window(StatsDisplay stats, Kind kind, Tab tab)
    {
        LeaderboardWindowDisplay window = Add<LeaderboardWindowDisplay>(tab.ToString());
        window.transform.SetParent(stats.transform);
        LeaderboardsContainerDisplay list = Add<LeaderboardsContainerDisplay>("List");
        list.transform.SetParent(window.transform);
        ScrollRect scroll = list.gameObject.AddComponent<ScrollRect>();
        scroll.content = new GameObject("Content").AddComponent<RectTransform>();
        scroll.content.SetParent(list.transform);
        EngineHost.Set(list, "_leaderboardDisplayType", kind);
        EngineHost.Set(list, "_scrollRect", scroll);
        EngineHost.Set(window, "_leaderboardType", tab);
        EngineHost.Set(window, "_leaderboardsContainerDisplay", list);
        EngineHost.Set(window, "_scrollRect", scroll);
        // The paging values every expected list relies on: pages of 10, a jump landing 5 ranks
        // above the player, trimming beyond 10 rows and a cap of 40 ranks.
        window.OffsetAmount = 10;
        window.DecrementAmountWhenUp = 11;
        window.BoardOffsetWhenPlayerLoaded = 5;
        window.DeleteThreshold = 10;
        window.MaximumEntries = 40;
        if (kind == Kind.Level)
        {
            EngineHost.Set(window, "_vehicleFilterController", Ui(Add<FilterControllerString>("Vehicle filter")));
        }
        return window;
    }

    // The level's vehicle, parked: found by tag, with one upgrade level of each kind.
    static void Vehicle()
    {
        GameObject vehicle = new GameObject("Vehicle") { tag = "Vehicle" };
        // Inactive while it is configured; activating it at the end makes the components' Awake
        // and OnEnable run with the fields already set.
        vehicle.SetActive(false);
        vehicle.AddComponent<Rigidbody2D>();
        vehicle.AddComponent<VehicleController>().centerOfMass = new GameObject("Center of mass").transform;
        vehicle.AddComponent<VehicleFuelController>();
        VehicleUpgradeManager upgrades = vehicle.AddComponent<VehicleUpgradeManager>();
        upgrades.vehicle = VehicleUpgradeManager.Vehicle.BTR;
        upgrades.nonChangeableID = "btr";
        // Each public field whose name ends in "Upgrades" is treated as an array and given one
        // default-constructed element.
        foreach (FieldInfo f in typeof(VehicleUpgradeManager).GetFields().Where(f => f.Name.EndsWith("Upgrades")))
        {
            Array one = Array.CreateInstance(f.FieldType.GetElementType(), 1);
            one.SetValue(Activator.CreateInstance(f.FieldType.GetElementType()), 0);
            f.SetValue(upgrades, one);
        }
        vehicle.SetActive(true);
    }

    // The menu's connecting screen, with the chest refresher beside it.
    static GameSparksConnectionVerificationDisplay Connecting()
    {
        GameObject screen = new GameObject("Connecting");
        // Inactive until both components exist, so the display wakes with the chest refresher
        // already beside it.
        screen.SetActive(false);
        screen.AddComponent<ChestScreenRefresher>();
        GameSparksConnectionVerificationDisplay display = Ui(screen.AddComponent<GameSparksConnectionVerificationDisplay>());
        screen.SetActive(true);
        return display;
    }

    // The scene's widgets: a child object for every UI field (graphic, selectable or plain object) left empty.
    static T Ui<T>(T component) where T : Component
    {
        // Walks from the concrete type up to MonoBehaviour, which is excluded; DeclaredOnly visits
        // each class's own fields once.
        for (Type t = component.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Fills only null fields, so values set earlier with EngineHost.Set or in the
                // inspector are kept.
                if (f.GetValue(component) == null && (f.FieldType == typeof(GameObject) || typeof(Graphic).IsAssignableFrom(f.FieldType) || typeof(Selectable).IsAssignableFrom(f.FieldType)))
                {
                    GameObject widget = new GameObject(f.Name);
                    widget.transform.SetParent(component.transform);
                    // A GameObject field gets the child itself, and any other field gets a
                    // component of the field's exact type added to a child named after the field.
                    f.SetValue(component, f.FieldType == typeof(GameObject) ? widget : widget.AddComponent(f.FieldType));
                }
            }
        }
        return component;
    }

    // The server: `players` ranked players, the signed-in one at rank `mine`; odd ranks play from GB, every third is VIP.
    void Serve(int players, int mine = 7)
    {
        // Rank `mine` gets the id Me, so rows and rank replies mark that rank as the player's.
        Func<int, string> id = i => i == mine ? Me : "u" + i;
        // The player's own rank and level entry; with the default mine of 7 the score is 9993.
        object entry = new { LeaderboardPosition = mine, Score = 10000 - mine, RankName = "Captain", RankIconKey = "gold", ShortCode = Me, CountryFlagKey = "GB", Nickname = "P" + mine, IsVip = "false", VehicleName = "Police Car" };
        GameSparksServer.OnDeviceAuthentication(_ => (Me, GSData.From(new { Country = "GB" })));
        GameSparksServer.OnLeaderboardData(r =>
        {
            asked.Add(r.LeaderboardShortCode);
            // Builds rows for ranks offset+1 onwards, for as many as Ranks allows, with score
            // 10000 - rank.
            return Ranks(r.Offset, r.EntryCount, players).Select(i => new Row(GSData.From(new
            {
                rank = i, userId = id(i), userName = "P" + i, country = i % 2 == 1 ? "GB" : "DE", IsVip = i % 3 == 0 ? "true" : "false", Score = 10000 - i, VehicleName = "Police Car"
            })));
        });
        // Fails while refusals is positive; otherwise it replies with a rank name and icon key for
        // each user id in the requested range.
        GameSparksServer.OnLogEvent("GetPlayersRanks", r => refusals-- > 0 ? throw new GameSparksServer.ServerError("{\"ranks\":\"busy\"}") : GSData.From(new
        {
            Ranks = Ranks((long)r.Attributes["Offset"], (long)r.Attributes["EntryCount"], players).ToDictionary(id, i => new { RankName = "Rank" + i, RankIconKey = "gold" })
        }));
        GameSparksServer.OnLogEvent(GetPlayerRankLeaderboardRequest.EVENT_KEY, _ => GSData.From(new { RankLeaderboardData = entry }));
        // Only the Italy level has a player entry; any other level key gets null.
        GameSparksServer.OnLogEvent(GetPlayerLevelLeaderboardRequest.EVENT_KEY, r => (string)r.Attributes["LevelKeyName"] == "Italy" ? GSData.From(new { LevelLeaderboardData = entry }) : null);
    }

    static IEnumerable<int> Ranks(long offset, long count, int players)
    {
        // Clamps the page to the player count. Offset 10, count 10 and 15 players give Range(11,
        // 5), ranks 11 to 15; offset 20 gives Math.Max(0, -5) = 0, an empty page.
        return Enumerable.Range((int)offset + 1, (int)Math.Max(0, Math.Min(count, players - offset)));
    }

    static Transform Content(LeaderboardWindowDisplay window)
    {
        return ((ScrollRect)EngineHost.Get(window, "_scrollRect")).content;
    }

    static IEnumerable<string> Names(int first)
    {
        // Ten consecutive nicknames starting at rank `first`, the size of one page.
        return Enumerable.Range(first, 10).Select(i => "P" + i);
    }

    static List<string> Listed(LeaderboardWindowDisplay window)
    {
        // The nickname of each row under the scroll content, in child order, which is the order
        // shown.
        return Content(window).Cast<Transform>().Select(row => Text(row, "nicknameTextField")).ToList();
    }

    // A widget the scene put under its owner, found by the field it fills.
    static T Child<T>(Component owner, string field) where T : Component
    {
        // Includes inactive children; First throws if no widget has that name.
        return owner.GetComponentsInChildren<T>(true).First(c => c.name == field);
    }

    static string Text(Component owner, string field)
    {
        return Child<TMP_Text>(owner, field).text;
    }

    static void Statics()
    {
        GameSparksAuthenticationController.Authenticated = false;
        DemoLevelManager.DemoRanThisSession = false;
        EventSystem.current = null;
        Application.systemLanguage = SystemLanguage.English;
        StatsDisplay.SortByVIP = false;
        LeaderboardWindowDisplay.CurrentActiveLeaderboard = Tab.Global;
        // HasRunOnce is private and static, so it is reset through reflection.
        typeof(GameSparksConnectionVerificationDisplay).GetField("HasRunOnce", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

}

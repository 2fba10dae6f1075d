/*
 * Builds a level scene in code and drives it frame by frame through the test host to check
 * gameplay end to end. The checks cover terrain generation, pickup spawning and collection, the
 * ticket wallet and timer, banking a finished run on the game-over screen, the rewarded video, and
 * the restart, exit and share buttons. The static helpers assemble the scene in layers: Level()
 * sets up the vehicle, gameplay state and HUD collectors. Terrain() adds the generator and
 * spawner, GameOver() the end screen, and Run() combines them into a finished run. Most tests
 * first call StartLevel(), so that preferences start at 100 coins for the Italy level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Requests;
using GameSparks.Core;
using QuickTerrain2D;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Upgrades = VehicleUpgradeManager;

public class LevelTests : GameTest
{
    /// <summary>
    /// Layer index looked up once; pickups build their collision mask from it, so only colliders on
    /// this layer count as the vehicle.
    /// </summary>
    private static readonly int VehicleLayer = LayerMask.NameToLayer("Vehicle");

    // The level's vehicle, parked (its driving scripts belong to the driving job): found by tag, with one upgrade level of each kind.
    private static Collider2D Vehicle()
    {
        // Created inactive so every component and field below is in place before Unity runs
        // Awake/OnEnable on activation.
        GameObject vehicle = Hidden("Vehicle");
        vehicle.tag = "Vehicle";
        vehicle.layer = VehicleLayer;
        vehicle.AddComponent<Rigidbody2D>();
        VehicleController controller = vehicle.AddComponent<VehicleController>();
        // Disabled so the vehicle only moves where a test sets its position, not under its own
        // physics or fuel logic.
        controller.enabled = false;
        controller.centerOfMass = new GameObject("Center of mass").transform;
        vehicle.AddComponent<VehicleFuelController>().enabled = false;
        Upgrades upgrades = vehicle.AddComponent<Upgrades>();
        upgrades.vehicle = Upgrades.Vehicle.Buggy;
        upgrades.nonChangeableID = "buggy";
        // One entry per upgrade array gives the manager a valid level zero for every upgrade kind.
        upgrades.engineUpgrades = new[] { new Upgrades.EngineUpgrade() };
        upgrades.gearboxUpgrades = new[] { new Upgrades.GearboxUpgrade() };
        upgrades.tireUpgrades = new[] { new Upgrades.TireUpgrade() };
        upgrades.suspensionUpgrades = new[] { new Upgrades.SuspensionUpgrade() };
        upgrades.awdUpgrades = new[] { new Upgrades.AwdUpgrade() };
        upgrades.fuelUpgrades = new[] { new Upgrades.FuelUpgrade() };
        vehicle.SetActive(true);
        // The collider is added after activation, and the vehicle's collider is what callers use
        // as the "toucher" and as the terrain agent.
        return vehicle.AddComponent<CircleCollider2D>();
    }

    // A level scene (after the managers): music, the vehicle, the gameplay state with its start screen and HUD, the cameras and the HUD counters.
    private static Collider2D Level()
    {
        Add<LevelSoundEffects>("Level sounds");
        Collider2D vehicle = Vehicle();
        // The start screen and HUD hang off the state controller, which tests later reach via
        // GameplayStateController.Instance to start the run.
        GameplayStateController state = Add<GameplayStateController>("Gameplay");
        state.startScreen = Add<GameplayStartScreenController>("Start screen");
        state.startScreen.animator = state.startScreen.gameObject.AddComponent<Animator>();
        state.gameplayHud = Add<GameplayHudController>("HUD");
        state.gameplayHud.gameObject.AddComponent<Animator>();
        state.gameplayHud.gameObject.AddComponent<CanvasGroup>();
        state.gameplayHud.pauseButton = new GameObject("Pause");
        // Cameras and collectors are found by tag elsewhere, so the tag strings must match exactly
        // what Hud<T> and the game code look up.
        Add<Camera>("UI camera").gameObject.tag = "UICamera";
        Add<Camera>("Collectable camera").gameObject.tag = "Collectable Camera";
        CoinCollector coins = Add<CoinCollector>("Coin Collector");
        coins.gameObject.tag = "Coin Collector";
        coins.coinText = coins.gameObject.AddComponent<TextMeshProUGUI>();
        coins.animator = coins.gameObject.AddComponent<Animator>();
        TicketCollector tickets = Add<TicketCollector>("Ticket Collector");
        tickets.gameObject.tag = "Ticket Collector";
        tickets.ticketText = tickets.gameObject.AddComponent<TextMeshProUGUI>();
        tickets.animator = tickets.gameObject.AddComponent<Animator>();
        return vehicle;
    }

    /// <summary>
    /// Finds the first active object carrying the tag and returns its T component, e.g.
    /// Hud&lt;TextMeshProUGUI&gt;("Coin Collector") reads the coin counter's text.
    /// </summary>
    private static T Hud<T>(string tag) where T : Component
    {
        return GameObject.FindGameObjectWithTag(tag).GetComponent<T>();
    }

    // A pickup as its prefab holds it: sprite, trigger, and the vehicle's layer in its mask.
    private static T Pickup<T>(GameObject go, int value) where T : CollectableItem
    {
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        T item = go.AddComponent<T>();
        // The mask is a single bit at the vehicle's layer index, so any collider on another layer
        // is ignored by the pickup.
        EngineHost.Set(item, "collisionMask", (LayerMask)(1 << VehicleLayer));
        // Fuel canisters take no value; tickets store it in ticketValue, every other pickup (coins
        // and coin bags) in coinValue.
        if (!(item is FuelCanister))
        {
            EngineHost.Set(item, item is Ticket ? "ticketValue" : "coinValue", value);
        }
        // Only coins and tickets fly to the HUD and fade, so only they get the fly, fade and
        // arrival-threshold settings.
        if (item is Coin || item is Ticket)
        {
            EngineHost.Set(item, "activatedLayer", "Collected");
            EngineHost.Set(item, "flyDuration", 0.2f);
            EngineHost.Set(item, "fadeDuration", 0.1f);
            EngineHost.Set(item, "distanceThreshold", 0.1f);
        }
        return item;
    }

    private static T Prefab<T>(int value) where T : CollectableItem
    {
        // Wraps a host prefab named after the pickup type, e.g. "Coin", so strategies can
        // instantiate it.
        return Pickup<T>(EngineHost.Prefab(typeof(T).Name), value);
    }

    /// <summary>
    /// Fills private spawn settings by field name: the first spawn distance, how many items per
    /// spawn, and a one-unit upward offset; prefabField names the strategy field that receives the
    /// prefab or prefab array.
    /// </summary>
    private static T Strategy<T>(float distance, int quantity, string prefabField, object prefab) where T : SpawnStrategy
    {
        SpawnSettings settings = new SpawnSettings();
        EngineHost.Set(settings, "_initialSpawnDistance", distance);
        EngineHost.Set(settings, "_spawnQuantity", quantity);
        EngineHost.Set(settings, "_spawnOffset", new Vector3(0f, 1f, 0f));
        T strategy = ScriptableObject.CreateInstance<T>();
        EngineHost.Set(strategy, "spawnSettings", settings);
        EngineHost.Set(strategy, prefabField, prefab);
        return strategy;
    }

    // The level's terrain: QuickTerrain with the rule, following the agent, and the spawner with its strategies.
    private static QuickTerrain Terrain(Transform agent, params SpawnStrategy[] strategies)
    {
        // The spawner stays inactive until its strategy array is set, so it starts with the
        // strategies already present.
        GameObject spawner = Hidden("Spawner");
        EngineHost.Set(spawner.AddComponent<Spawner>(), "_spawnStrategies", strategies);
        spawner.SetActive(true);

        TerrainGenerationRule rule = Add<TerrainGenerationRule>("Terrain");
        // Bridge blocks spawn nothing, which the pickup test relies on when it checks custom
        // blocks have no children.
        rule.bridgeBlock = new CustomBlock { _SpawnActionType = CustomBlock.SpawnActionType.None };
        rule.minSegmentWidth = 60f;
        rule.maxSegmentWidth = 100f;
        rule.firstSegmentWidth = 40f;
        // Segments are 60 to 100 units wide and built from 20-unit blocks; Drive() steps in the
        // same 20 units.
        rule.blockSize = 20f;
        rule.blockResolution = 1f;
        rule.minBlockSize = 5f;
        rule.targetSlopeValue = 0.3f;
        rule.targetSlopeDistance = 2000f;
        rule.targetNoiseDistance = 2000f;
        // Three octaves: amplitudes 8, 4 and about 2.67, frequencies 0.02, 0.04 and 0.06, fixed
        // seeds 1 to 3, which makes generation repeatable.
        for (int i = 1; i <= 3; i++)
        {
            rule.targetNL.samples.Add(new NoiseSample { amplitude = 8f / i, frequency = 0.02f * i, seed = i });
        }
        // Relies on the rule's GameObject also holding a QuickTerrain; the agent is what the
        // terrain generates ahead of.
        QuickTerrain terrain = rule.GetComponent<QuickTerrain>();
        terrain.agent = agent;
        return terrain;
    }

    /// <summary>
    /// Moves the transform in 20-unit jumps from 0 to `to` with one host step per position, e.g.
    /// 800 gives 41 positions, then 10 more steps so generation and spawning triggered by the last
    /// move can finish.
    /// </summary>
    private static void Drive(Transform vehicle, float to)
    {
        for (float x = 0f; x <= to; x += 20f)
        {
            vehicle.position = new Vector3(x, 0f, 0f);
            EngineHost.Step();
        }
        EngineHost.Step(10);
    }

    /// <summary>
    /// Returns an inactive object so callers can configure it before any component wakes up.
    /// </summary>
    private static GameObject Hidden(string name)
    {
        GameObject hidden = new GameObject(name);
        hidden.SetActive(false);
        return hidden;
    }

    // The game-over screen as the level holds it, hidden until the run ends; the main camera, ads and the main-thread dispatcher.
    private static GameoverController GameOver()
    {
        GameObject screen = Hidden("Game over");
        screen.AddComponent<CanvasGroup>();
        screen.AddComponent<Animator>();
        GameoverController over = screen.AddComponent<GameoverController>();
        // The seven text fields are set by name, one new text object each, and Run's assertions
        // read them back.
        foreach (string text in new[] { "bestDistance", "bestVehicleDistance", "vehicleBestText", "currentDistance", "collectedCoins", "trickBonus", "totalCoins" })
        {
            EngineHost.Set(over, text, Add<TextMeshProUGUI>(text));
        }
        // The record and doubled-coins markers start hidden; the tests read their activeSelf to
        // see what the screen showed.
        over.newVehicleRecord = Hidden("New vehicle record");
        over.newPersonalRecord = Hidden("New personal record");
        over.doubledCoins = Hidden("Doubled coins");
        over.doubleCoinsButton = new GameObject("Double coins");
        over.notLoadedHint = Add<TooltipHint>("Not loaded");
        over.notLoadedHint.gameObject.AddComponent<Animator>();
        over.commercialBreak = Add<CommercialBreak>("Commercial break");
        // The main camera, ads and dispatcher are looked up globally by the game-over flow, so
        // they are created alongside the screen.
        Add<CameraFollower>("Main camera").gameObject.tag = "MainCamera";
        Add<AdManager>("Ads");
        Add<UnityMainThreadDispatcher>("Dispatcher");
        return over;
    }

    // A run in the Italy level: 30 coins picked up, 12 from tricks, 3 tickets, `distance` metres; then the run ends.
    private static GameoverController Run(int distance)
    {
        Collider2D vehicle = Level();
        Add<TextMeshProUGUI>("Distance").gameObject.AddComponent<DistanceTracker>();
        Add<NewRecordDistance>("New record").animator = Add<Animator>("New record animator");
        GameoverController over = GameOver();
        // One step lets the newly added components start before coins and distance are fed in.
        EngineHost.Step();
        // 30 collected coins plus a 12-coin trick bonus give the 42 total that later tests expect.
        Hud<CoinCollector>("Coin Collector").OnCoinReachedTarget(30);
        Hud<CoinCollector>("Coin Collector").OnTrickPerformed(12);
        Hud<TicketCollector>("Ticket Collector").OnReachedTarget(3);
        // The distance in metres comes from the vehicle's x position, e.g. Run(120) parks it at x
        // = 120.
        vehicle.transform.position = new Vector3(distance, 0f, 0f);
        EngineHost.Step();
        over.ShowGameOverScreen();
        return over;
    }

    private void StartLevel()
    {
        Restart("LevelItaly");
        Managers();
        GameStateManager.Instance.SelectedLevel = "Italy";
        // With 100 starting coins, a run's 42 banks to 142 and a doubled run to 184.
        GamePreferences.Instance.SetCoins(100);
    }

    [Fact]
    public void TerrainGrowsInSegmentsWithBridgesAndSteepensTheSameWayOnEveryRun()
    {
        // Builds a fresh terrain following a bare agent and records each finished block together
        // with the noise state at that moment.
        List<(Block block, NoiseList noise)> Generate()
        {
            Transform agent = new GameObject("Agent").transform;
            QuickTerrain terrain = Terrain(agent);
            List<(Block, NoiseList)> generated = new List<(Block, NoiseList)>();
            terrain.on_generation_over += block => generated.Add((block, terrain.noise));
            Drive(agent, 800f);
            return generated;
        }

        List<(Block block, NoiseList noise)> blocks = Generate();

        // Generation must reach past the agent's last position at 800.
        Assert.True(blocks.Last().block.transform.position.x > 800f);
        List<int> bridges = Enumerable.Range(0, blocks.Count).Where(i => blocks[i].block.custom).ToList();
        Assert.True(bridges.Count >= 5);
        for (int i = 1; i < bridges.Count; i++)
        {
            // Sums the widths of the blocks strictly between two consecutive bridges; the allowed
            // range widens the 60 to 100 segment bounds by one 20-unit block each side.
            float segment = blocks.Skip(bridges[i - 1] + 1).Take(bridges[i] - bridges[i - 1] - 1).Sum(b => b.block.width);
            Assert.InRange(segment, 60f - 20f, 100f + 20f);
        }
        List<NoiseList> noises = bridges.Select(i => blocks[i].noise).ToList();
        for (int i = 1; i < noises.Count; i++)
        {
            // Sampled at each bridge, the slope and the first octave's amplitude must both rise
            // from one segment to the next.
            Assert.True(noises[i].slope > noises[i - 1].slope);
            Assert.True(noises[i].samples[0].amplitude > noises[i - 1].samples[0].amplitude);
        }

        // After a restart the same drive must yield identical bridge flags, widths and end
        // heights, which holds only if the seeded noise is restored from scratch.
        Restart();
        List<(Block block, NoiseList noise)> again = Generate();
        Assert.Equal(blocks.Select(b => (b.block.custom, b.block.width, b.block.points.Last().y)), again.Select(b => (b.block.custom, b.block.width, b.block.points.Last().y)));
    }

    [Fact]
    public void EachGeneratedBlockGetsTheStrategiesPickupsLaidOnTheTerrain()
    {
        StartLevel();
        // A stored value of 300 for the level; the bag assertion below expects no bag before 1300,
        // the bag strategy's 1000 initial distance plus this 300.
        GamePreferences.Instance.SetCoinBagCollected("LevelItaly", 300);
        Collider2D vehicle = Level();
        CoinSpawnStrategy coins = Strategy<CoinSpawnStrategy>(30f, 1, "_spawnPrefabs", new[] { Prefab<Coin>(5), Prefab<Coin>(1) });
        FuelSpawnStrategy fuel = Strategy<FuelSpawnStrategy>(100f, 1, "_fuelCanisterPrefab", Prefab<FuelCanister>(0));
        CoinBagSpawnStrategy bag = Strategy<CoinBagSpawnStrategy>(1000f, 1, "_coinBagPrefab", Prefab<CoinBag>(50));
        // Tickets come three at a time, so every laid batch keeps the ticket count a multiple of
        // 3.
        DefaultSpawnStrategy tickets = Strategy<DefaultSpawnStrategy>(70f, 3, "_spawnPrefabs", new[] { Prefab<Ticket>(1).gameObject });
        QuickTerrain terrain = Terrain(vehicle.transform, coins, fuel, bag, tickets);

        Drive(vehicle.transform, 1500f);

        Block[] blocks = terrain.GetComponentsInChildren<Block>();
        // Bridges (custom blocks) must carry no pickups.
        Assert.All(blocks.Where(b => b.custom), b => Assert.Equal(0, b.transform.childCount));
        List<int> rowValues = new List<int>();
        foreach (Block block in blocks.OrderBy(b => b.transform.position.x))
        {
            Coin[] row = block.GetComponentsInChildren<Coin>();
            foreach (Coin coin in row)
            {
                Vector3 at = coin.transform.localPosition;
                // Each coin must sit about 1 to 2 units above the terrain point at its local x,
                // indexed by the truncated x and clamped to the last point, which fits the
                // one-unit spawn offset.
                Assert.InRange(at.y - block.points[Math.Min((int)at.x, block.points.Length - 1)].y, 0.99f, 2.01f);
            }
            if (row.Length > 0)
            {
                // Coins come in rows of at least three, and the per-block row value must never
                // fall with distance and must end higher than it started.
                Assert.True(row.Length >= 3);
                rowValues.Add(row.Sum(c => c.coinValue));
            }
        }
        Assert.True(rowValues.Count > 20);
        Assert.Equal(rowValues.OrderBy(v => v), rowValues);
        Assert.True(rowValues.Last() > rowValues.First());

        List<float> canisters = terrain.GetComponentsInChildren<FuelCanister>().Select(c => c.transform.position.x).OrderBy(x => x).ToList();
        Assert.True(canisters.Count >= 6);
        // Canister spacing grows: the last gap must exceed the first by more than 30 units.
        Assert.True(canisters[canisters.Count - 1] - canisters[canisters.Count - 2] > canisters[1] - canisters[0] + 30f);
        // The strategy's next-spawn query must match where canisters were laid, and asking twice
        // from the same point must give the same answer.
        Assert.Equal(canisters[0], fuel.GetNextFuelSpawnDistance(0f));
        float between = (canisters[1] + canisters[2]) / 2f;
        Assert.Equal(canisters[2], fuel.GetNextFuelSpawnDistance(between));
        Assert.Equal(canisters[2], fuel.GetNextFuelSpawnDistance(between));

        CoinBag single = Assert.Single(terrain.GetComponentsInChildren<CoinBag>());
        Assert.True(single.transform.position.x >= 1300f);
        Ticket[] laid = terrain.GetComponentsInChildren<Ticket>();
        Assert.NotEmpty(laid);
        Assert.Equal(0, laid.Length % 3);
    }

    [Theory]
    [InlineData(true, true, true)]
    [InlineData(false, true, false)]
    [InlineData(true, false, false)]
    public void TheVehicleTouchingACoinDuringTheRunSendsItsValueToTheHud(bool running, bool byVehicle, bool taken)
    {
        StartLevel();
        Collider2D vehicle = Level();
        Coin coin = Pickup<Coin>(new GameObject("Coin"), 5);
        coin.transform.position = new Vector3(10f, 2f, 0f);
        CoinBag bag = Pickup<CoinBag>(new GameObject("Coin bag"), 50);
        bag.transform.position = new Vector3(250f, 3f, 0f);
        // A rock collider is on the default layer, so it falls outside the pickups' vehicle-only
        // mask.
        Collider2D toucher = byVehicle ? vehicle : Add<CircleCollider2D>("Rock");
        EngineHost.Step();
        // Without OnGameStarted the run is not in progress, so even the vehicle's touch must be
        // ignored.
        if (running)
        {
            GameplayStateController.Instance.OnGameStarted();
        }

        EngineHost.Touch(toucher, coin.GetComponent<Collider2D>());
        EngineHost.Touch(toucher, bag.GetComponent<Collider2D>());
        EngineHost.Step(60);

        // Taken: 5 from the coin plus 50 from the bag gives 55, and the HUD shows 100 + 55 = 155.
        Assert.Equal(taken ? 55 : 0, CoinCollector.collectedCoins);
        Assert.Equal(taken ? "155" : "100", Hud<TextMeshProUGUI>("Coin Collector").text);
        Assert.Equal(!taken, coin.gameObject.activeSelf);
        Assert.Equal(!taken, bag.gameObject.activeSelf);
        // The expected 250 equals the bag's x position set above.
        Assert.Equal(taken ? 250 : 0, GamePreferences.Instance.GetCoinBagCollected("LevelItaly"));
    }

    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 2)]
    public void ATicketIsWorthOneOrTwoWhileDoubleTicketsRun(bool doubled, int value)
    {
        StartLevel();
        if (doubled)
        {
            // A timestamp ten minutes ahead keeps double tickets running for the whole test.
            GamePreferences.Instance.SetDoubleTicketsTimeStamp(DateTime.Now.AddMinutes(10).ToString());
        }
        Collider2D vehicle = Level();
        Ticket ticket = Pickup<Ticket>(new GameObject("Ticket"), 0);
        ticket.singleTicketIcon = new Sprite { name = "single" };
        ticket.doubleTicketIcon = new Sprite { name = "double" };
        EngineHost.Step();
        GameplayStateController.Instance.OnGameStarted();

        EngineHost.Touch(vehicle, ticket.GetComponent<Collider2D>());
        EngineHost.Step(60);

        // The ticket swaps to the double icon and counts 2 only while the doubled window is open.
        Assert.Equal(doubled ? ticket.doubleTicketIcon : ticket.singleTicketIcon, ticket.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(value, TicketCollector.collectedTickets);
        Assert.Equal(value.ToString(), Hud<TextMeshProUGUI>("Ticket Collector").text);
        Assert.False(ticket.gameObject.activeSelf);
    }

    [Fact]
    public void TheTicketWalletSpendsOnlyWhatItHoldsAndTheTimerCountsToMidnight()
    {
        string Remaining()
        {
            // Time left until the next midnight, formatted as the timer shows it, dropping the
            // hours part when it is zero.
            TimeSpan left = DateTime.Today.AddDays(1) - DateTime.Now;
            return left.Hours == 0 ? left.Minutes + "m" : left.Hours + "h " + left.Minutes + "m";
        }
        Managers();
        GamePreferences.Instance.AddTickets(3);
        GameObject wallet = Hidden("Tickets");
        TicketCounter counter = wallet.AddComponent<TicketCounter>();
        counter.debug = false;
        counter.countDuration = 0.5f;
        counter.ticketText = Add<TextMeshProUGUI>("Ticket text");
        counter.ticketAnimator = Add<Animator>("Ticket animator");
        TicketTimer timer = Add<TicketTimer>("Ticket timer");
        timer.timeText = Add<TextMeshProUGUI>("Time text");
        wallet.SetActive(true);
        string before = Remaining();
        EngineHost.Step();
        // Either the value from before or after the step is accepted, in case the minute rolls
        // over in between.
        Assert.Contains(timer.timeText.text, new[] { before, Remaining() });
        Assert.Equal("3", counter.ticketText.text);

        // Buying 4 with 3 held must fail and change nothing; buying 2 then succeeds and leaves 1,
        // both in the counter and in saved preferences.
        Assert.False(counter.Purchase(4));
        Assert.True(counter.Purchase(2));

        Assert.Equal(1, counter.tickets);
        Assert.Equal(1, GamePreferences.Instance.GetTickets());
        // The displayed number counts over countDuration, so the text is checked only after enough
        // steps.
        EngineHost.Step(60);
        Assert.Equal("1", counter.ticketText.text);
    }

    [Theory]
    [InlineData(120, true)]
    [InlineData(40, false)]
    public void GameOverBanksTheRunShowsItAndKeepsTheBests(int distance, bool record)
    {
        StartLevel();
        GamePreferences prefs = GamePreferences.Instance;
        // Stored bests of 50 overall and 60 for the buggy: a 120 run beats both, a 40 run beats
        // neither.
        prefs.SetPersonalBestDistance(50, "Italy");
        prefs.SetVehicleBestDistance("buggy", 60, "Italy");
        prefs.SetDrivingExperienceForLevel("Italy", 500);
        prefs.AddTotalDistance(1000);
        List<LogEventRequest> sent = new List<LogEventRequest>();
        if (record)
        {
            // Leaderboard and save events are only captured in the record case; the handlers store
            // each request and return null.
            GameSparksServer.OnLogEvent(SetLevelLeaderboardScoreRequest.EVENT_KEY, request => { sent.Add(request); return null; });
            GameSparksServer.OnLogEvent("SavePlayerGameData", request => { sent.Add(request); return null; });
        }
        GameOverAdventureCard card = Add<GameOverAdventureCard>("Adventure card");
        card.italyCard = new Sprite { name = "Italy" };
        card.cardImage = Add<Image>("Card image");
        card.levelName = Add<TextMeshProUGUI>("Level name");

        GameoverController over = Run(distance);

        // 100 starting coins plus the run's 42; the 3 tickets are banked as well.
        Assert.Equal(142, prefs.GetCoins());
        Assert.Equal(3, prefs.GetTickets());
        Assert.Equal(new[] { "30", "12", "42", distance + " m", "Buggy best" }, new[] { over.collectedCoins, over.trickBonus, over.totalCoins, over.currentDistance, over.vehicleBestText }.Select(t => t.text));
        Assert.Equal((record ? distance : 50) + " m", over.bestDistance.text);
        Assert.Equal((record ? distance : 60) + " m", over.bestVehicleDistance.text);
        Assert.Equal(record, over.newPersonalRecord.activeSelf);
        Assert.Equal(record, over.newVehicleRecord.activeSelf);
        Assert.Equal(record ? distance : 50, prefs.GetPersonalBestDistance("Italy"));
        // On a record the level's best vehicle becomes the Buggy, otherwise it keeps the stored
        // "Jeep".
        Assert.Equal(record ? "Buggy" : "Jeep", prefs.GetPersonalBestVehicle("Italy"));
        Assert.Equal(record ? distance : 60, prefs.GetVehicleBestDistance("buggy", "Italy"));
        Assert.True(prefs.GetIsLevelPlayed("Italy"));
        // Experience for the level and total distance both grow by the run's distance.
        Assert.Equal(500 + distance, prefs.GetDrivingExperienceForLevel("Italy"));
        Assert.Equal(1000 + distance, prefs.GetTotalDistance());
        Assert.Equal(card.italyCard, card.cardImage.sprite);
        Assert.Equal("Italy", card.levelName.text);
        if (record)
        {
            // The first captured event is the leaderboard score with the distance sent as a long;
            // the second is the saved game data, whose details must carry the new coin total.
            Assert.Equal(new object[] { "Buggy", 120L, "Italy" }, new[] { "VehicleName", "Score", "LevelKeyName" }.Select(key => sent[0].Attributes[key]));
            Assert.Contains("\"coins\":142", ((string)sent[1].Attributes["Details"]).Replace(" ", ""));
        }

        // After 40 steps the screen's animator must be in "Show" and the game paused at time scale
        // 0.
        EngineHost.Step(40);
        Assert.Equal("Show", over.GetComponent<Animator>().currentState);
        Assert.Equal(0f, Time.timeScale);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AWatchedVideoBanksTheRunsCoinsAgainOtherwiseTheHintShows(bool ready)
    {
        StartLevel();
        GameoverController over = Run(40);
        AdManager.instance.videoReady = ready;

        over.OnWatchVideoAdPressed();
        EngineHost.Step(2);

        // A ready video banks the run's 42 again (142 + 42 = 184) and doubles the shown figures to
        // 60, 24 and 84.
        Assert.Equal(ready ? 184 : 142, GamePreferences.Instance.GetCoins());
        Assert.Equal(ready ? new[] { "60", "24", "84" } : new[] { "30", "12", "42" }, new[] { over.collectedCoins, over.trickBonus, over.totalCoins }.Select(t => t.text));
        Assert.Equal(!ready, over.doubleCoinsButton.activeSelf);
        Assert.Equal(ready, over.doubledCoins.activeSelf);
        // Without a video the double button stays, the doubled marker stays hidden, and the
        // not-loaded hint plays "Show".
        Assert.Equal(ready ? null : "Show", over.notLoadedHint.GetComponent<Animator>().currentState);
    }

    [Theory]
    [InlineData("restart", "LevelItaly")]
    [InlineData("exit", "Garage")]
    public void AfterTheLockRestartReloadsTheLevelAndExitGoesToTheGarage(string button, string scene)
    {
        StartLevel();
        Transition();
        GameoverController over = Run(40);
        Action press = button == "restart" ? over.OnRestartPressed : over.OnExitPressed;

        // A press after 50 steps from the end screen must still do nothing, leaving the screen
        // alive and time paused.
        EngineHost.Step(40);
        press();
        EngineHost.Step(10);
        Assert.True(over != null, "the buttons are locked for a second");
        Assert.Equal(0f, Time.timeScale);

        // After 20 more steps the press is accepted: time resumes at once and, within 30 steps,
        // the scene changes and the old screen is destroyed.
        EngineHost.Step(20);
        press();
        Assert.Equal(1f, Time.timeScale);
        EngineHost.Step(30);

        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.True(over == null);
    }

    [Fact]
    public void ShareHandsTheScreenshotToTheShareSheet()
    {
        Managers();
        GameoverController over = GameOver();

        // Sharing hands the screenshot path under the app's persistent data folder to the share
        // sheet.
        over.OnSharePressed();

        Assert.Equal(Application.persistentDataPath + "/screenshot.png", NativeShare.LastSharedFile);
    }
}

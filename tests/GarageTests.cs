/*
 * Drives the Garage scene through the test engine host. Each test reopens the player in Garage
 * with the persistent managers and may seed saved preferences. It then builds the scene with
 * Garage, which creates one spot and vehicle per unlock distance and wires the camera, upgrade
 * panel, navigation buttons and horn. Interactions go through public methods, button click events,
 * reflection and simulated mouse input, with EngineHost.Step advancing frames between them.
 * Assertions read scene names, saved preferences, texts and each UI object's animator state. The
 * shared fields hold the objects built by the last Garage call.
 */
using System;
using System.Linq;
using System.Reflection;
using EazyTools.SoundManager;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using U = VehicleUpgradeManager;
using Vehicle = VehicleUpgradeManager.Vehicle;

public class GarageTests : GameTest
{
    /// <summary>
    /// One spot per unlock distance passed to Garage; spot i stands at x = 10i and holds vehicle
    /// kind i.
    /// </summary>
    private VehicleSpot[] spots;
    private GarageVehicleCamera cam;
    private UpgradeManager panel;
    private GarageNavigationManager nav;
    private VehicleHorn horn;

    #region Scene builders

    /// <summary>The player starts in the Garage scene with the persistent managers; no rating asked yet this session.</summary>
    private GamePreferences Open()
    {
        Restart("Garage");
        Managers();
        Transition();
        // hasAsked is static, so it keeps its value for the whole test process; clearing it lets
        // the rate dialog be offered again in each test.
        typeof(GarageNavigationManager).GetField("hasAsked", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        return GamePreferences.Instance;
    }

    private static T[] Table<T>(Func<int, T> level)
    {
        // Holds 26 entries, levels 0 to 25, which is why the UI shows levels out of 25.
        return Enumerable.Range(0, 26).Select(level).ToArray();
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>A vehicle prefab: body, driver's head, tank; level l costs 100(l+1) and gives torque 1000+100l, lag 1-0.02l,
    /// speed 1000+10l, grip 1+0.1l, centre of mass y -0.1l, front power 0.02l, fuel 60+2l.</summary>
    private static GameObject VehiclePrefab(Vehicle kind, int unlockDistance)
    {
        GameObject prefab = EngineHost.Prefab(kind.ToString());
        prefab.layer = LayerMask.NameToLayer("Vehicle");
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<CircleCollider2D>().radius = 1f;
        prefab.AddComponent<VehicleFuelController>();
        AirDetector air = prefab.AddComponent<AirDetector>();
        air.frontPartialDetector = Child(prefab, "FrontWheel").AddComponent<PartialGroundDetector>();
        air.rearPartialDetector = Child(prefab, "RearWheel").AddComponent<PartialGroundDetector>();
        // The horn clip is named after the kind, so the silent-horn test can match any clip ending
        // in "horn". touchBeepForce 4 is the upward speed the touch test expects after a honk.
        VehicleController controller = prefab.AddComponent<VehicleController>();
        controller.centerOfMass = Child(prefab, "CenterOfMass").transform;
        (controller.hornSound, controller.touchBeepForce) = (new AudioClip { name = kind + " horn" }, 4f);
        GameObject head = Child(prefab, "Head");
        head.layer = LayerMask.NameToLayer("Head");
        head.transform.position = new Vector3(0f, 2f, 0f);
        head.AddComponent<CircleCollider2D>().radius = 0.3f;
        PlayerController driver = Child(prefab, "Driver").AddComponent<PlayerController>();
        // The driver component starts disabled; its head body is what the slap test reads.
        driver.enabled = false;
        driver.playerHead = head.AddComponent<Rigidbody2D>();

        // The id is the lower-case kind name, and the tests save spot 0's preferences under
        // "jeep". The level tables give, at level 2: torque 1200, lag 0.96, speed 1020, grip 1.2,
        // fuel 64.
        U upgrades = prefab.AddComponent<U>();
        (upgrades.vehicle, upgrades.nonChangeableID, upgrades.unlockLevel, upgrades.unlockDistance) = (kind, kind.ToString().ToLower(), AdventureLevel.Levels.Italy, unlockDistance);
        // Level l costs 100(l+1): 100 for the first upgrade, 200 for the second.
        upgrades.upgradePrices = Table(l => 100 * (l + 1));
        upgrades.engineUpgrades = Table(l => new U.EngineUpgrade { torque = 1000 + 100 * l, turboLag = 1f - 0.02f * l });
        upgrades.gearboxUpgrades = Table(l => new U.GearboxUpgrade { speed = 1000 + 10 * l });
        upgrades.tireUpgrades = Table(l => new U.TireUpgrade { friction = 1f + 0.1f * l, minFriction = 0.5f });
        upgrades.suspensionUpgrades = Table(l => new U.SuspensionUpgrade { damping = 0.5f + 0.01f * l, centerOfMass = new Vector2(0f, -0.1f * l) });
        upgrades.awdUpgrades = Table(l => new U.AwdUpgrade { balance = 0.02f * l });
        upgrades.fuelUpgrades = Table(l => new U.FuelUpgrade { duration = 60 + 2 * l });
        return prefab;
    }

    /// <summary>A UI component with a fresh object for each of its texts, buttons, images, sprites, animator and panels.</summary>
    private static Component Ui(Type type, GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        Component ui = go.AddComponent(type);
        // Each object has one animator, shared by every Animator field, so tests read a dialog's
        // state through GetComponent<Animator>().
        Animator animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        // Only public instance fields are filled, each by its declared type.
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = field.FieldType;
            object value =
                t == typeof(TextMeshProUGUI) ? Child(Child(go, field.Name + " row"), field.Name).AddComponent<TextMeshProUGUI>() :
                t == typeof(GameObject) ? Child(go, field.Name).AddComponent<Button>().gameObject :
                t == typeof(Image) ? Child(go, field.Name).AddComponent<Image>() :
                t == typeof(Sprite) ? new Sprite { name = field.Name } :
                t == typeof(Animator) ? animator :
                t.IsSubclassOf(typeof(MonoBehaviour)) && t != typeof(UpgradeManager) && t != typeof(GarageVehicleCamera) ? Ui(t, go, field.Name) :
                field.GetValue(ui);
            field.SetValue(ui, value);
        }
        return ui;
    }

    /// <summary>The Garage scene: spot i (x = 10i) holds a vehicle of kind i; the camera, the panel with its cards and
    /// dialogs, the wallet, the buttons and the horn.</summary>
    private void Garage(params int[] unlockDistances)
    {
        GameObject scene = new GameObject("Garage");
        // The root stays inactive while it is built. Unity then runs the components' Awake and
        // OnEnable only at SetActive(true), after every reference is wired.
        scene.SetActive(false);
        cam = Child(scene, "Camera").AddComponent<GarageVehicleCamera>();
        cam.gameObject.AddComponent<Camera>();
        (cam.transitionDuration, cam.snapSpeed, cam.deltaModifier, cam.flickThreshold) = (0.5f, 10f, 19.2f, 50f);

        GameObject vehicles = Child(scene, "Vehicles");
        spots = new VehicleSpot[unlockDistances.Length];
        for (int i = 0; i < spots.Length; i++)
        {
            spots[i] = Child(vehicles, "Spot" + i).AddComponent<VehicleSpot>();
            spots[i].transform.position = new Vector3(10f * i, 0f, 0f);
            spots[i].fence = Child(spots[i].gameObject, "Fence");
            spots[i].vehiclePrefab = VehiclePrefab((Vehicle)i, unlockDistances[i]);
            // The instance stands at its spot. The prefab is kept apart so AssertSelected can
            // compare it with the selected prefab.
            spots[i].vehicle = UnityEngine.Object.Instantiate(spots[i].vehiclePrefab, spots[i].transform);
            spots[i].vehicle.transform.position = spots[i].transform.position;
        }
        vehicles.AddComponent<VehicleManager>().vehicleCamera = cam;

        panel = (UpgradeManager)Ui(typeof(UpgradeManager), scene, "Panel");
        panel.vehicleCamera = cam;
        panel.upgradeDialogue.upgradeManager = panel;
        panel.upgradeDialogue.missingCoins.coinsPerGem = 10;
        Ui(typeof(CoinCounter), scene, "Wallet");
        nav = (GarageNavigationManager)Ui(typeof(GarageNavigationManager), scene, "Buttons");

        // The upgrade dialog is the horn's only blocker. The masks are one-bit layer masks for the
        // vehicle body and the head.
        horn = Child(scene, "Horn").AddComponent<VehicleHorn>();
        (horn.vehicleCam, horn.vehicleCamera, horn.blockers) = (cam, cam.GetComponent<Camera>(), new Dialogue[] { panel.upgradeDialogue });
        (horn.vehicleMask, horn.headMask) = (1 << LayerMask.NameToLayer("Vehicle"), 1 << LayerMask.NameToLayer("Head"));
        (horn.faceSlap, horn.headTouchForce) = (new AudioClip { name = "slap" }, 3f);

        scene.SetActive(true);
        EngineHost.Step(2);
    }

    private void AssertSelected(int index)
    {
        // Selection must agree in four places: the camera index, the saved index, the static
        // prefab, and physics, where only the selected vehicle is dynamic and all others are
        // kinematic. The name text comes from the localization key built from the vehicle's id.
        Assert.Equal(index, cam.currentVehicleIndex);
        Assert.Equal(index, GamePreferences.Instance.GetSelectedVehicleIndex());
        Assert.Same(spots[index].vehiclePrefab, GarageVehicleCamera.selectedVehiclePrefab);
        Assert.All(spots, s => Assert.Equal(s == spots[index] ? RigidbodyType2D.Dynamic : RigidbodyType2D.Kinematic, s.vehicle.GetComponent<Rigidbody2D>().bodyType));
        Assert.Equal(LocalizationService.Instance.GetTextByKey("vehicle_name_" + spots[index].vehicle.GetComponent<VehicleUpgradeManager>().nonChangeableID), panel.vehicleName.nameText.text);
    }

    private static PointerEventData Pointer(float deltaX)
    {
        return new PointerEventData { delta = new Vector2(deltaX, 0f) };
    }

    private static void Touch(float screenX, float screenY)
    {
        // Holds the primary button down at the given screen point for five frames, then releases
        // it.
        EngineHost.Mouse(0, true, new Vector2(screenX, screenY));
        EngineHost.Step(5);
        EngineHost.Mouse(0, false);
    }

    private static T Field<T>(object target, string field)
    {
        return (T)EngineHost.Get(target, field);
    }

    /// <summary>Presses a card, then the upgrade button of <paramref name="content"/> when given.</summary>
    private UpgradeCard Press(string kind, string content = null)
    {
        UpgradeCard card = Field<UpgradeCard>(panel, kind + "Card");
        // The method is looked up by reflection on the card's concrete type.
        card.GetType().GetMethod("OnButtonPressed").Invoke(card, null);
        if (content != null)
        {
            // The dialog's field named content + "Content" holds the content view; a click on its
            // upgradeButton buys one level.
            Field<GameObject>(Field<MonoBehaviour>(panel.upgradeDialogue, content + "Content"), "upgradeButton").GetComponent<Button>().onClick.Invoke();
        }
        return card;
    }

    #endregion

    [Fact]
    public void CarouselOpensOnTheSavedVehicleAndNextAndPreviousChangeIt()
    {
        // With index 1 saved, the camera starts on spot 1 at x = 10 without sliding. Forty frames
        // then let each move finish.
        Open().SetSelectedVehicleIndex(1);
        Garage(0, 0, 0);
        Assert.Equal(10f, cam.transform.position.x);
        AssertSelected(1);

        cam.ShowNextVehicle();
        EngineHost.Step(40);
        Assert.Equal(20f, cam.transform.position.x, 3);
        AssertSelected(2);

        cam.ShowPreviousVehicle();
        EngineHost.Step(40);
        cam.ShowPreviousVehicle();
        EngineHost.Step(40);
        Assert.Equal(0f, cam.transform.position.x, 3);
        AssertSelected(0);
    }

    /// <summary>
    /// A negative end delta flicks to the next vehicle and a positive one to the previous.
    /// </summary>
    [Theory]
    [InlineData(0, 20, 0f, 2)]    // a slow drag across two vehicles selects the one it ends on
    [InlineData(2, -20, 0f, 0)]
    [InlineData(0, 0, -100f, 1)]  // a flick to the left moves one vehicle on
    [InlineData(1, 0, 100f, 0)]
    [InlineData(0, 0, 100f, 0)]   // no vehicle before the first
    [InlineData(1, 3, 0f, 1)]     // a short drag snaps back
    public void DragEndsOnTheNearestVehicleOrTheFlickedNeighbour(int start, int frames, float endDelta, int expected)
    {
        Open().SetSelectedVehicleIndex(start);
        Garage(0, 0, 0);

        cam.OnDragBegin(Pointer(0f));
        // A single drag event of -100 times the sign of frames is held for |frames| frames.
        // Positive frames drag toward higher indices; with zero frames the drag is zero, so
        // endDelta alone decides.
        cam.OnDrag(Pointer(-100f * Math.Sign(frames)));
        EngineHost.Step(Math.Abs(frames));
        cam.OnDragEnd(Pointer(endDelta));
        // Sixty frames let the snap settle; the position is checked to one decimal place.
        EngineHost.Step(60);

        Assert.Equal(10f * expected, cam.transform.position.x, 1);
        Assert.False(cam.IsDragInProress());
        AssertSelected(expected);
    }

    [Fact]
    public void ALockedVehicleStandsBehindItsFenceAndThePanelShowsTheDistanceStillNeeded()
    {
        // The Italy distance is 300 against spot 1's 1000, while spot 0 needs nothing and stays
        // open.
        Open().SetDrivingExperienceForLevel("Italy", 300);
        Garage(0, 1000);
        Animator unlockPanel = panel.unlockDistance.GetComponent<Animator>();
        Assert.False(spots[0].fence.activeSelf);
        // An unlocked vehicle never drives the unlock panel's animator, so its state is still
        // null.
        Assert.Null(unlockPanel.currentState);
        Assert.Equal("Level 0", panel.vehicleName.levelText.text);

        cam.ShowNextVehicle();
        EngineHost.Step(40);
        Assert.True(spots[1].fence.activeSelf);
        Assert.Equal("Show", unlockPanel.currentState);
        Assert.Equal("Italy total distance required", panel.unlockDistance.description.text);
        // The progress text shows the driven and required distances, formatted as "300m / 1 000m".
        Assert.Equal("300m / 1 000m", panel.unlockDistance.progressText.text);
        Assert.False(panel.vehicleName.levelText.gameObject.activeSelf);

        cam.ShowPreviousVehicle();
        // Going back hides the panel at once, before any frame runs.
        Assert.Equal("Hide", unlockPanel.currentState);
        Assert.True(panel.vehicleName.levelText.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(999, 1000, false, true)]
    [InlineData(1000, 1000, false, false)]
    [InlineData(0, 1000, true, false)]
    [InlineData(5000, -1, true, true)]    // in development: fenced whatever was driven or bought
    public void AVehicleIsUnlockedByDrivingItsDistanceOrBuyingIt(int driven, int unlockDistance, bool bought, bool fenced)
    {
        // A vehicle opens when the Italy distance reaches its unlock distance or when it is
        // bought: 999 of 1000 stays fenced, 1000 opens. An unlock distance of -1 stays fenced in
        // every case and shows "Coming soon" without progress.
        GamePreferences prefs = Open();
        prefs.SetDrivingExperienceForLevel("Italy", driven);
        if (bought)
        {
            prefs.SetVehiclePurchased("jeep");
        }
        Garage(unlockDistance);

        Assert.Equal(fenced, spots[0].fence.activeSelf);
        Assert.Equal(fenced ? "Show" : null, panel.unlockDistance.GetComponent<Animator>().currentState);
        if (unlockDistance == -1)
        {
            Assert.Equal("Coming soon", panel.unlockDistance.unlockDistanceText.text);
            Assert.False(panel.unlockDistance.progressText.gameObject.activeSelf);
        }
    }

    [Theory]
    [InlineData("start", "LevelBattlefield")]
    [InlineData("back", "MainMenu")]
    [InlineData("customization", "Customizations")]
    [InlineData("tuning", "Tuning")]
    public void GarageButtonsOpenTheirScreens(string button, string scene)
    {
        Open();
        Garage(0);
        EngineHost.Step(30);
        switch (button)
        {
            case "start": nav.OnStartButtonPressed(); break;
            case "back": nav.OnBackButtonPressed(); break;
            case "customization": nav.OnCustomizationPressed(); break;
            case "tuning": nav.OnTuningPressed(); break;
        }
        EngineHost.Step(20);

        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        // Only the start button counts a play.
        Assert.Equal(button == "start" ? 1 : 0, GameStateManager.Instance.timesPlayed);
    }

    [Theory]
    [InlineData(3, false, true)]
    [InlineData(2, false, false)]
    [InlineData(4, false, false)]
    [InlineData(3, true, false)]
    public void TheRateDialogShowsOnceOnTheThirdRunUnlessRatedAndItsButtonRecordsTheRating(int runs, bool rated, bool shown)
    {
        Open();
        if (rated)
        {
            GamePreferences.Instance.SetGameRated();
        }
        // The dialog is expected only when timesPlayed is exactly 3 and the game is unrated.
        GameStateManager.Instance.timesPlayed = runs;
        Garage(0);
        Assert.Equal(shown ? "Show" : null, nav.rateDialogue.GetComponent<Animator>().currentState);
        if (!shown)
        {
            return;
        }
        nav.rateDialogue.Hide();
        EngineHost.Step(30);
        // A second navigation object built later in the same session must not show the dialog,
        // because it was already offered.
        GarageNavigationManager again = (GarageNavigationManager)Ui(typeof(GarageNavigationManager), new GameObject("Garage again"), "Buttons");
        EngineHost.Step();
        Assert.Null(again.rateDialogue.GetComponent<Animator>().currentState);

        nav.rateDialogue.OnRateButtonPressed();
        Assert.True(GamePreferences.Instance.IsGameRated());
        Assert.Contains(Application.OpenedUrls, url => url.StartsWith("market://"));
    }

    [Fact]
    public void ACardShowsItsLevelAndPriceAndItsDialogBuysTheNextLevel()
    {
        GamePreferences prefs = Open();
        // 250 coins buy level 1 for 100, leaving 150, which is short of level 2's price of 200.
        // The price turns red, and a second press opens the missing-coins dialog with 200 - 150 =
        // 50.
        prefs.SetCoins(250);
        Garage(0);
        GearboxUpgradeCard card = panel.gearboxCard;
        GearboxDialogueContent content = panel.upgradeDialogue.gearboxContent;
        Assert.Equal("Level 0/25", card.levelText.text);
        Assert.Equal("100", card.costText.text);
        Assert.Equal(Color.white, card.costText.color);

        card.OnButtonPressed();
        Assert.Equal("Show", panel.upgradeDialogue.GetComponent<Animator>().currentState);
        Assert.Equal("0 / 25", content.levelText.text);
        // Gearbox speed is 1000 at level 0, and the next level adds 10 (1010).
        Assert.Equal("1000", content.balanceText.text);
        Assert.Equal("+10", content.balanceIncreaseText.text);

        content.upgradeButton.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(150, prefs.GetCoins());
        Assert.Equal(1, prefs.GetGearboxUpgrade("jeep"));
        Assert.Equal("1010", content.balanceText.text);
        Assert.Equal(VariableReferences.redTextColor, content.costText.color);
        Assert.Equal("Level 1/25", card.levelText.text);
        Assert.Equal("200", card.costText.text);
        Assert.Equal(VariableReferences.redTextColor, card.costText.color);
        Assert.Equal("Level 1", panel.vehicleName.levelText.text);
        Assert.Equal("CoinCollectedAnimation", panel.vehicleName.GetComponent<Animator>().currentState);

        content.upgradeButton.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(150, prefs.GetCoins());
        Assert.Equal("Show", panel.upgradeDialogue.missingCoins.GetComponent<Animator>().currentState);
        Assert.Equal("50", panel.upgradeDialogue.missingCoins.missingCoinsText.text);
    }

    [Theory]
    [InlineData("turbo", "turbo", "Turbo", 0)]
    [InlineData("balance", "quadBalance", "Balance", 4)]
    [InlineData("balance", "scooterBalance", "Balance", 2)]
    [InlineData("balance", null, "Balance", 0)]       // the jeep has no balance upgrade
    [InlineData("awd", "awd", "Awd", 0)]
    [InlineData("gearbox", "gearbox", "Gearbox", 0)]
    [InlineData("fuel", "fuel", "Fuel", 0)]
    [InlineData("tire", "tire", "Tire", 0)]
    [InlineData("rollcage", "rollcage", "Awd", 0)]
    [InlineData("suspension", "suspension", "Suspension", 0)]
    public void EachCardOpensItsOwnContentWhichRaisesItsOwnLevel(string card, string content, string kind, int vehicle)
    {
        // card picks the card field and content picks the dialog's content field. kind picks the
        // upgrade level field and the GamePreferences getter. rollcage raises the Awd level,
        // vehicles 4 and 2 have their own balance contents, and vehicle 0 opens nothing for
        // balance.
        GamePreferences prefs = Open();
        prefs.SetCoins(1000);
        prefs.SetSelectedVehicleIndex(vehicle);
        Garage(0, 0, 0, 0, 0);
        UpgradeDialogue dialog = panel.upgradeDialogue;
        UpgradeCard pressed = Press(card, content);
        // With no content, the card must not open the dialog at all.
        if (content == null)
        {
            Assert.Null(dialog.GetComponent<Animator>().currentState);
            return;
        }
        MonoBehaviour shown = Field<MonoBehaviour>(dialog, content + "Content");
        // Exactly one content object may be active: the one for the pressed card.
        Assert.All(typeof(UpgradeDialogue).GetFields().Where(f => f.Name.EndsWith("Content")).Select(f => (MonoBehaviour)f.GetValue(dialog)),
            c => Assert.Equal(c == shown, c.gameObject.activeSelf));

        VehicleUpgradeManager upgrades = VehicleManager.instance.GetSelectedVehicleUpgradeManager();
        Assert.Equal(1, Field<int>(upgrades, kind.ToLower() + "UpgradeLevel"));
        Assert.Equal(1, typeof(GamePreferences).GetMethod("Get" + kind + "Upgrade").Invoke(prefs, new object[] { upgrades.nonChangeableID }));
        Assert.Equal("1 / 25", Field<TextMeshProUGUI>(shown, "levelText").text);
        Assert.Equal("Level 1/25", pressed.levelText.text);
    }

    [Fact]
    public void AtTheLastLevelTheCardAndItsDialogShowMax()
    {
        GamePreferences prefs = Open();
        prefs.SetCoins(100000);
        // Level 25 is the last table entry, so the card shows the max icon and hides its buy
        // button.
        prefs.SetTireUpgrade("jeep", 25);
        Garage(0);
        TireUpgradeCard card = panel.tireCard;
        Assert.Equal("Level 25/25", card.levelText.text);
        Assert.Same(card.maxIcon, card.icon.sprite);
        Assert.False(card.normalButton.activeSelf);

        card.OnButtonPressed();
        TireDialogueContent content = panel.upgradeDialogue.tireContent;
        Assert.True(content.imageMax.activeSelf);
        Assert.False(content.upgradeButton.activeSelf);
    }

    [Fact]
    public void BoughtUpgradesChangeTheValuesTheVehicleIsSpawnedWithInTheLevel()
    {
        GamePreferences prefs = Open();
        prefs.SetCoins(100000);
        Garage(0);
        // Each kind is bought twice, which brings every upgrade to level 2.
        foreach (string kind in "turbo gearbox tire fuel awd suspension turbo gearbox tire fuel awd suspension".Split(' '))
        {
            Press(kind, kind);
        }
        EngineHost.Step(30);
        nav.OnStartButtonPressed();
        EngineHost.Step(20);
        Assert.Equal("LevelBattlefield", SceneManager.GetActiveScene().name);

        // The selected prefab is instantiated directly and must carry the level 2 values. Torque
        // is 1000+200=1200 and lag is 1-0.04=0.96. Speed is 1020, grip 1.2 with a minimum of 0.5,
        // fuel 60+4=64 and front power 0.04. The centre of mass is at y -0.2 on both the
        // controller and the body.
        GameObject spawned = UnityEngine.Object.Instantiate(GarageVehicleCamera.selectedVehiclePrefab, Vector3.zero, Quaternion.identity);
        VehicleController controller = spawned.GetComponent<VehicleController>();
        Assert.Equal(1200f, controller.forwardTorqueMax);
        Assert.Equal(0.96f, controller.torqueDelivery.duration, 4);
        Assert.Equal(1020f, controller.forwardSpeed);
        Assert.Equal(1.2f, controller.tireGrip, 4);
        Assert.Equal(0.5f, controller.minTireGrip);
        Assert.Equal(64f, spawned.GetComponent<VehicleFuelController>().fuelCapacity);
        Assert.Equal(0.04f, controller.FwdPower, 4);
        Assert.Equal(-0.2f, controller.centerOfMassPosition.y, 4);
        Assert.Equal(-0.2f, spawned.GetComponent<Rigidbody2D>().centerOfMass.y, 4);
    }

    [Theory]
    [InlineData(Vehicle.Quad, 0.3f)]
    [InlineData(Vehicle.Scooter, 0.3f)]
    [InlineData(Vehicle.Jeep, 0.5f)]
    public void TheCentreOfMassFollowsTheBalanceLevelOnTheQuadAndScooterAndTheSuspensionOnTheOthers(Vehicle kind, float lowered)
    {
        // Balance 3 and suspension 5 are both saved. The quad and scooter are expected lowered by
        // 0.1 per balance level (0.3), the jeep by 0.1 per suspension level (0.5), on both the
        // controller value and the centre-of-mass transform.
        GamePreferences prefs = Open();
        GameObject prefab = VehiclePrefab(kind, 0);
        string id = prefab.GetComponent<VehicleUpgradeManager>().nonChangeableID;
        prefs.SetBalanceUpgrade(id, 3);
        prefs.SetSuspensionUpgrade(id, 5);

        VehicleController controller = UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity).GetComponent<VehicleController>();
        Assert.Equal(-lowered, controller.centerOfMassPosition.y, 4);
        Assert.Equal(-lowered, controller.centerOfMass.localPosition.y, 4);
    }

    [Fact]
    public void TouchingTheSelectedVehicleHonksAndBumpsItAndTouchingTheDriverSlapsHim()
    {
        Open();
        Garage(0);
        VehicleController vehicle = spots[0].vehicle.GetComponent<VehicleController>();

        // The first touch must honk exactly once and give the selected vehicle an upward speed of
        // 4, its touchBeepForce.
        Touch(960f, 540f);
        Assert.Single(SoundManager.Audios, a => a.clip == vehicle.hornSound);
        Assert.Equal(4f, vehicle.GetComponent<Rigidbody2D>().velocity.y, 3);

        // Seventy frames pass before the head is touched. The slap gives the head a sideways speed
        // of 3, the horn's headTouchForce.
        EngineHost.Step(70);
        Touch(960f, 756f);
        Assert.Contains(SoundManager.Audios, a => a.clip == horn.faceSlap);
        Assert.Equal(3f, vehicle.GetComponentInChildren<PlayerController>().playerHead.velocity.x, 3);
    }

    [Theory]
    [InlineData("locked")]
    [InlineData("dialog open")]
    [InlineData("neighbour")]
    [InlineData("dragging")]
    public void TheHornStaysSilentForALockedOrOtherVehicleOrABlockedScreen(string situation)
    {
        Open();
        // Each situation has one reason to stay silent: spot 0 locked at 1000 with nothing driven,
        // the blocking upgrade dialog open, a touch away from the selected vehicle, or a drag in
        // progress.
        Garage(situation == "locked" ? 1000 : 0, 0);
        if (situation == "dialog open")
        {
            panel.turboCard.OnButtonPressed();
        }
        if (situation == "dragging")
        {
            cam.OnDragBegin(Pointer(0f));
        }

        Touch(situation == "neighbour" ? 2040f : 960f, 540f);
        // Any horn clip is matched by its name suffix, and no vehicle may have moved.
        Assert.DoesNotContain(SoundManager.Audios, a => a.clip != null && a.clip.name.EndsWith("horn"));
        Assert.All(spots, s => Assert.Equal(Vector2.zero, s.vehicle.GetComponent<Rigidbody2D>().velocity));
    }
}

/*
 * Tests the first-run tutorial in the LevelDownhill scene: the first tap before the pedals work,
 * slow motion with the spin hint, failure tips and retry, the pond success and licence chest, and
 * saving the rewards. Level builds the scene by hand: the managers, a jeep with a driver, the
 * camera, the HUD and the demo manager. Make and Fill create any view field a script leaves empty
 * by walking its fields through reflection. Started, SlowMotion, Land and Pond build on Level and
 * move a test to a given point. EngineHost feeds touches, mouse input and frames.
 */
using System;
using System.Linq;
using System.Reflection;
using Cinemachine;
using GameSparks.Core;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using State = GameplayStateController.GameState;
using U = VehicleUpgradeManager;

/// <summary>The first-run tutorial (scene LevelDownhill): its manager, hints, panels, pond and reward chest.</summary>
public class TutorialTests : GameTest
{
    /// <summary>
    /// Layer index of the ground. The ground sensors and the driver use 1 &lt;&lt; Ground as their
    /// mask.
    /// </summary>
    private static readonly int Ground = LayerMask.NameToLayer("Ground");
    // The parts a scene wires into a script: made as children when the field is left empty.
    private static readonly Type[] Views = { typeof(GameObject), typeof(Animator), typeof(TextMeshProUGUI), typeof(Image), typeof(Camera),
        typeof(CinemachineVirtualCamera), typeof(CinemachineBrain), typeof(GameplayHudController), typeof(GameplayStartScreenController),
        typeof(DriverDownHUDController), typeof(ChestRevealScreen), typeof(RewardSlotManager), typeof(RewardSlot), typeof(RewardCoins),
        typeof(RewardGems), typeof(RewardFreeGift), typeof(TooltipHint), typeof(RewardCustomization), typeof(CustomizationRewardItem) };
    /// <summary>
    /// xUnit creates a new instance for each test, so the constructor's Restart gives every test a
    /// fresh scene, and Level refills these fields.
    /// </summary>
    private Collider2D ground;
    private VehicleController car;
    private PlayerController driver;
    private GameplayStateController gameplay;
    private ButtonInputReceiver pedals;
    private DemoLevelManager demo;
    private PlayerCostumeSetting farmer;

    public TutorialTests()
    {
        Restart("LevelDownhill");
    }

    /// <summary>
    /// Reads the demo manager's private reveal screen. Fill has already created it, because
    /// ChestRevealScreen is one of the view types.
    /// </summary>
    private ChestRevealScreen Reveal => (ChestRevealScreen)EngineHost.Get(demo, "_chestRevealScreen");
    /// <summary>
    /// The arrow sprite that Level adds under the rotation image.
    /// </summary>
    private SpriteRenderer Rotation => demo.RotationImage.GetComponentInChildren<SpriteRenderer>();

    [Fact]
    public void UntilTheFirstTapThePedalsDoNothingTheTapStartsTheHudAndReleasingItFreesThePedals()
    {
        Level();
        Animator hud = gameplay.gameplayHud.GetComponent<Animator>();
        Assert.Equal("Hide", hud.currentState);
        // Before the first tap, pedal presses are ignored.
        pedals.OnGasPressed();
        pedals.OnBrakePressed();
        Step();
        Assert.False(car.motionController.isGasPressed || car.motionController.isBrakePressed);

        // Holding mouse button 0 is the first tap. It starts the HUD and logo animations, but the
        // pedals still do nothing while it is held.
        EngineHost.Mouse(0, true);
        Step();
        Assert.Equal("PauseButtonAnimation", hud.currentState);
        Assert.False(((GameObject)EngineHost.Get(demo, "_startText")).activeSelf);
        Assert.Equal("TipZoomOut", demo.GameLogo.GetComponent<Animator>().currentState);
        pedals.OnGasPressed();
        Assert.False(car.motionController.isGasPressed);

        // Releasing the tap makes the control buttons interactable; Level starts them off as
        // non-interactable.
        EngineHost.Mouse(0, false);
        Step();
        Assert.All(demo.ControlButtons, b => Assert.True(b.interactable));
        pedals.OnGasPressed();
        Step();
        Assert.Equal(State.PLAYING, gameplay.gameState);
        Assert.False(demo.IndicatorCircleRight.activeSelf);
    }

    [Theory]
    [InlineData(90f)]
    [InlineData(-90f)]
    public void TurningOverInTheAirSlowsTimeSmoothlyWithTheHintForTheSpinAndLandingBringsItBack(float spin)
    {
        Started();
        pedals.OnGasReleased();
        // A positive spin shows the left circle. A negative spin shows the right one and flips the
        // arrow.
        GameObject circle = spin > 0 ? demo.IndicatorCircleLeft : demo.IndicatorCircleRight;
        SlowMotion(spin);
        Assert.True(demo.IsSloMo && demo.RotationImage.activeSelf && circle.activeSelf);
        Assert.Equal(spin < 0, Rotation.flipX);
        // After 10 frames the scale is part-way down the ease. After 150 more it reaches the 0.2
        // target, and the fixed step scales with it: 0.02 × 0.2 = 0.004.
        Step(10);
        Assert.InRange(Time.timeScale, .3f, .99f);
        Step(150);
        Assert.Equal(.2f, Time.timeScale, 3);
        Assert.Equal(.004f, Time.fixedDeltaTime, 4);
        Assert.Equal(1f, Rotation.color.a);

        // Setting the car upright and landing both sensors brings back a time scale of 1 and a
        // fixed step of 0.02.
        car.transform.rotation = Quaternion.identity;
        Land();
        Step(200);
        Assert.False(demo.IsSloMo);
        Assert.Equal((1f, .02f), (Time.timeScale, Time.fixedDeltaTime));
        Assert.False(circle.activeSelf || demo.RotationImage.activeSelf);
    }

    [Theory]
    [InlineData("fuel")]
    [InlineData("crash")]
    [InlineData("crash in slow motion")]
    public void AFailedAttemptShowsTheTipAndRetryReloadsTheLevelCountingTheAttempt(string failure)
    {
        Started();
        // Attempts is static, so it survives the reload, and the test can compare against the
        // count from before.
        int attempts = DemoLevelManager.Attempts;
        if (failure == "crash in slow motion") SlowMotion(90f);
        // A crash touches the driver's head against the ground. The fuel case waits for the jeep's
        // 4 s tank to run out.
        if (failure != "fuel") EngineHost.Touch(driver.playerHead.GetComponent<Collider2D>(), ground);
        Step(300);
        Assert.True(failure == "fuel" ? gameplay.driverDown.outOfFuelState.activeSelf : gameplay.driverDown.headFlipState.activeSelf);
        // Even a crash during slow motion puts time back to 1 and hides the arrow.
        Assert.Equal((1f, false), (Time.timeScale, demo.RotationImage.activeSelf));
        // Further frames let the tip panel appear instead of the success panel.
        Step(330);
        Assert.Equal((true, false), (demo.TipInfoPanel.activeSelf, demo.SuccessPanel.activeSelf));

        demo.ResetLevel();
        Step();
        Assert.Equal(attempts + 1, DemoLevelManager.Attempts);
        Assert.Equal("LevelDownhill", SceneManager.GetActiveScene().name);
        // Unity's == null is true for destroyed objects. The reload destroys the old manager and
        // clears its static Instance.
        Assert.True(demo == null && DemoLevelManager.Instance == null);
    }

    [Fact]
    public void DrivingIntoThePondSucceedsAndTheLicenceChestRevealsTheTutorialRewards()
    {
        DriversLicenseDialogue licence = Pond();
        Assert.Equal((State.IN_POND, true, true, false), (gameplay.gameState, demo.SuccessPanel.activeSelf, licence.isBlockingWay, demo.TipInfoPanel.activeSelf));

        licence.OnChestButtonPressed();
        // Eight frames stepped with 1f let the chest open and the reveal fill its slots.
        EngineHost.Step(8, 1f);
        RewardSlotManager m = Reveal.slotManager;
        Assert.False(licence.gameObject.activeSelf);
        // The slots show 10000 coins in FormatToString form and 15 gems, then a wheel in slot 3
        // and a hat in slot 4, with the Done button shown.
        Assert.Equal((10000.FormatToString(), "15"), (m.slot1.coinReward.amountText.text, m.slot2.gemReward.amountText.text));
        Assert.True(m.slot3.customizationReward.wheel.gameObject.activeSelf && m.slot4.customizationReward.hat.gameObject.activeSelf && m.buttonDone.activeSelf);
    }

    [Fact]
    public void ClaimingTheRewardsSavesThemAndTheDemoAndOpensTheMenuWhereEveryLaterStartBegins()
    {
        DriversLicenseDialogue licence = Pond();
        (CoinCollector.collectedCoins, CoinCollector.trickCoins, TicketCollector.collectedTickets) = (40, 5, 3);
        // The run's takings are set first: 40 coins, 5 trick coins and 3 tickets. The saved coins
        // later come to 10000 + 40 + 5 = 10045.
        licence.OnChestButtonPressed();
        EngineHost.Step(8, 1f);
        Reveal.slotManager.OnButtonPressed();
        // After Done, 90 frames let the MainMenu scene load.
        EngineHost.Step(90);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // The rewards unlock the jeep's spikes wheel and the farmer's hat.
        Assert.True(GamePreferences.Instance.IsVehicleWheelUnlocked("jeep", "spikes"));
        Assert.True(GamePreferences.Instance.IsCostumePartUnlocked(farmer, CostumeHat.costumePart));

        // The preferences survive Restart, so a fresh GameStart opens MainMenu instead of the
        // tutorial and shows the saved totals.
        Restart();
        Managers();
        Add<GameStart>("GameStart");
        Step(2);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal((10045, 15, 3), (GamePreferences.Instance.GetCoins(), GamePreferences.Instance.GetGems(), GamePreferences.Instance.GetTickets()));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void WhenTheServerBecomesAvailableTheDeviceSignsInAndARefusalSignsItOut(bool accepted)
    {
        // The flag starts at the opposite value, so the assert proves that the server's answer
        // changed it.
        GameSparksAuthenticationController.Authenticated = !accepted;
        Level();
        // The fake server either returns a player id with no error or throws a ServerError.
        GameSparksServer.OnDeviceAuthentication(request => accepted ? ("player-1", null) : throw new GameSparksServer.ServerError("{\"error\":\"refused\"}"));
        Assert.Equal(accepted, GameSparksAuthenticationController.Authenticated);
    }

    #region The tutorial scene

    private static void Step(int frames = 1) => EngineHost.Step(frames);

    private void Land(bool touching = true)
    {
        foreach (PartialGroundDetector sensor in new[] { car.airDetector.frontPartialDetector, car.airDetector.rearPartialDetector })
        {
            // Touch starts a contact and Part ends one. Both wheel sensors are set, so the whole
            // car is grounded or airborne.
            if (touching) EngineHost.Touch(sensor.GetComponent<Collider2D>(), ground);
            else EngineHost.Part(sensor.GetComponent<Collider2D>(), ground);
        }
    }

    private void SlowMotion(float spin)
    {
        // Airborne, spinning and upside down for three frames: the state the tests then see as
        // slow motion.
        Land(false);
        car.vehicleBody.angularVelocity = spin;
        car.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
        Step(3);
    }

    /// <summary>Drives into the pond and waits for the run to end; returns the licence dialog.</summary>
    private DriversLicenseDialogue Pond()
    {
        Started();
        // The trigger collider is added directly to the pond object, since Add only returns the
        // PondCollision.
        Collider2D pond = Add<PondCollision>("Pond").gameObject.AddComponent<Collider2D>();
        pond.isTrigger = true;
        // One frame lets the pond start before the car's body touches it.
        Step();
        EngineHost.Touch(car.airDetector.bodyColliders[0], pond);
        // 400 frames let the run end in the pond.
        Step(400);
        return demo.DriverLicenseDialog.GetComponent<DriversLicenseDialogue>();
    }

    /// <summary>The level after the first tap, with the gas pressed.</summary>
    private void Started()
    {
        Level();
        Land();
        // The tap is pressed and released one frame apart, then the gas is pressed, which is the
        // flow the first test checks.
        EngineHost.Mouse(0, true);
        Step();
        EngineHost.Mouse(0, false);
        Step();
        pedals.OnGasPressed();
        Step();
    }

    private static T Make<T>(Transform parent = null) where T : Component => (T)Make(typeof(T), parent);

    private static object Make(Type type, Transform parent)
    {
        GameObject go = new GameObject(type.Name);
        // The object is inactive so Awake waits until Fill has run. Every object gets a
        // RectTransform, CanvasGroup, Animator and Image, which also covers view fields of those
        // types.
        go.SetActive(false);
        go.transform.SetParent(parent);
        foreach (Type part in new[] { typeof(RectTransform), typeof(CanvasGroup), typeof(Animator), typeof(Image) }) go.AddComponent(part);
        // Plain GameObject views come back still inactive, which is why Level switches the start
        // text on.
        if (type == typeof(GameObject)) return go;
        // When the requested type is Animator or Image, the one already added is reused instead of
        // adding a second.
        Component component = Fill(go.GetComponent(type) ?? go.AddComponent(type));
        go.SetActive(true);
        return component;
    }

    private static T Fill<T>(T component) where T : Component
    {
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            // Only view-type fields the Inspector would show are filled: public ones, or
            // non-public ones marked SerializeField, and never those marked HideInInspector.
            if (!Views.Contains(type) || f.IsDefined(typeof(HideInInspector)) || !f.IsPublic && !f.IsDefined(typeof(SerializeField)))
            {
                continue;
            }
            if (!f.FieldType.IsArray)
            {
                // Only null fields are filled, each with a new child of the component. Since Make
                // calls Fill, nested views fill all the way down, for example a reward slot
                // manager's slots and their rewards.
                f.SetValue(component, f.GetValue(component) ?? Make(type, component.transform));
            }
            else if (((Array)f.GetValue(component)).Length == 0)
            {
                // An empty array gets four new children. A non-empty array is kept as it is.
                Array parts = Array.CreateInstance(type, 4);
                for (int i = 0; i < 4; i++) parts.SetValue(Make(type, component.transform), i);
                f.SetValue(component, parts);
            }
        }
        return component;
    }

    private static T Part<T>(Component parent, string name, bool trigger = false) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        if (trigger) go.AddComponent<Collider2D>().isTrigger = true;
        // Returns a component that is already there, if any: the Transform always is, and so is
        // the trigger collider when requested. Otherwise the component is added.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>The jeep: body, two wheels with ground sensors, the driver.</summary>
    private void Vehicle()
    {
        GameObject root = new GameObject("Jeep");
        root.SetActive(false);
        root.tag = "Vehicle";
        root.AddComponent<Rigidbody2D>();
        car = root.AddComponent<VehicleController>();
        VehicleUpgradeManager upgrades = root.AddComponent<VehicleUpgradeManager>();
        AirDetector air = root.AddComponent<AirDetector>();
        root.AddComponent<VehicleFuelController>();
        VehicleMotionController motion = root.AddComponent<VehicleMotionController>();
        root.AddComponent<VehicleEngineSoundController>().controller = car;
        root.AddComponent<VehicleInputReciever>().motionController = motion;
        (motion.airDetector, motion.wheelController) = (air, car);
        upgrades.nonChangeableID = "jeep";
        // Each upgrade list has one entry. The 4 s fuel tank is what the fuel failure test runs
        // out.
        upgrades.engineUpgrades = new[] { new U.EngineUpgrade { torque = 1000, turboLag = 1 } };
        upgrades.gearboxUpgrades = new[] { new U.GearboxUpgrade { speed = 600 } };
        upgrades.tireUpgrades = new[] { new U.TireUpgrade { friction = 1 } };
        upgrades.suspensionUpgrades = new[] { new U.SuspensionUpgrade() };
        upgrades.fuelUpgrades = new[] { new U.FuelUpgrade { duration = 4 } };
        upgrades.awdUpgrades = new[] { new U.AwdUpgrade() };
        car.centerOfMass = Part<Transform>(car, "Center of mass");
        air.bodyColliders = new[] { Part<Collider2D>(car, "Body") };
        foreach (bool front in new[] { true, false })
        {
            Rigidbody2D wheel = Part<Rigidbody2D>(car, front ? "Front wheel" : "Rear wheel");
            wheel.gameObject.AddComponent<CircleCollider2D>();
            PartialGroundDetector sensor = Part<PartialGroundDetector>(wheel, "Ground sensor", true);
            // Each wheel sensor counts only colliders on the Ground layer as ground.
            sensor.anyGroundSurface = 1 << Ground;
            // Each wheel gets one joint on the root, connected to the wheel's body and wrapped in
            // a one-element array.
            WheelJoint2D[] joint = { root.AddComponent<WheelJoint2D>() };
            joint[0].connectedBody = wheel;
            if (front) (car.frontWheelJoints, air.frontPartialDetector) = (joint, sensor);
            else (car.rearWheelJoints, air.rearPartialDetector) = (joint, sensor);
        }
        driver = Part<PlayerController>(car, "Driver");
        driver.groundCollisionMask = 1 << Ground;
        driver.customizations = driver.gameObject.AddComponent<CustomizationPlayerController>();
        // One costume piece for each Piece value, each on its own sprite renderer child of the
        // driver.
        driver.customizations.pieces = Enum.GetValues(typeof(PlayerCostumePiece.Piece)).Cast<PlayerCostumePiece.Piece>()
            .Select(p => { PlayerCostumePiece piece = Part<SpriteRenderer>(driver, p.ToString()).gameObject.AddComponent<PlayerCostumePiece>(); piece.piece = p; return piece; }).ToArray();
        driver.playerBody = Part<Rigidbody2D>(driver, "Torso");
        driver.playerHead = Part<Rigidbody2D>(driver, "Head");
        foreach (Rigidbody2D part in new[] { driver.playerBody, driver.playerHead })
        {
            part.gameObject.AddComponent<Collider2D>();
            // Torso and head each get a collider and a collision detector. Only the head's is
            // marked isHead, which is the part the crash test touches.
            PlayerCollisionDetection detection = part.gameObject.AddComponent<PlayerCollisionDetection>();
            (detection.isHead, detection.controller) = (part == driver.playerHead, driver);
        }
        root.SetActive(true);
    }

    /// <summary>Scene LevelDownhill as it holds the tutorial, with the boot scene's managers.</summary>
    private void Level()
    {
        GameObject managers = Managers();
        managers.AddComponent<FacebookManager>();
        // The farmer costume with a hat sprite. It is kept in a field so the reward test can check
        // that the hat was unlocked.
        farmer = Asset<PlayerCostumeSetting>("costumeTag", "farmer", "costumeRarity", ItemRarity.COMMON, "hat", new Sprite());
        managers.AddComponent<PlayerCustomizations>().costumes = new[] { farmer };
        Transition();
        Make<CoinCounter>();
        Add<LevelSoundEffects>("Level music");
        Add<HudRpmHand>("Rpm hand");
        // The ground collider is put on the Ground layer so the sensors' masks match it.
        ground = Add<Collider2D>("Ground");
        ground.gameObject.layer = Ground;
        Vehicle();
        VehicleCustomizations garage = managers.AddComponent<VehicleCustomizations>();
        (garage.vehiclePaintJobs, garage.vehicleWheels) = (new VehiclePaintJobs[0], new[] { car.gameObject.AddComponent<VehicleWheels>() });
        garage.vehicleWheels[0].wheels = new[] { Asset<VehicleWheelSetting>("uniqueID", "spikes", "rarity", ItemRarity.COMMON) };

        CameraZoom zoom = Make<CameraZoom>();
        // The camera is tagged MainCamera. Its follower is filled with the same view rules, and
        // the player virtual camera is switched off.
        zoom.tag = "MainCamera";
        zoom.cameraFollower = Fill(zoom.gameObject.AddComponent<CameraFollower>());
        zoom.cameraFollower.PlayerVCam.gameObject.SetActive(false);
        pedals = Add<ButtonInputReceiver>("Pedals");
        gameplay = Make<GameplayStateController>();
        gameplay.tag = "GameplayController";
        // The driver-down HUD stays hidden until a failure.
        gameplay.driverDown.gameObject.SetActive(false);

        demo = Make<DemoLevelManager>();
        demo.DriverLicenseDialog.AddComponent<DriversLicenseDialogue>();
        ((GameObject)EngineHost.Get(demo, "_startText")).SetActive(true);
        EngineHost.Set(gameplay.gameplayHud, "isDemoLevel", true);
        Part<SpriteRenderer>(demo.RotationImage.transform, "Arrow");
        // Two common customization rewards. The reveal shows them as the wheel and hat in slots 3
        // and 4.
        demo.CustomizationRewards = new[] { new Chest.CustomizationReward { rarity = ItemRarity.COMMON }, new Chest.CustomizationReward { rarity = ItemRarity.COMMON } };
        demo.ControlButtons = new[] { Add<Button>("Gas pedal"), Add<Button>("Brake pedal") };
        // Starting non-interactable lets the first test see the first tap's release enable them.
        foreach (Button b in demo.ControlButtons) b.interactable = false;
        // Set returns its target, so the calls chain: the slow-motion target is 0.2 and the ease
        // takes 0.5.
        EngineHost.Set(EngineHost.Set(demo, "_timeScale", .2f), "_slomoChangeDuration", .5f);
        EngineHost.Set(demo, "_hudController", gameplay.gameplayHud);
        // The reveal screen stays hidden until the chest is opened.
        Reveal.gameObject.SetActive(false);
        Step(2);
    }

    #endregion
}

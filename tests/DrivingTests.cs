/*
 * Tests driving a level: the start of the run, pedals with upgrades, ground detection, tricks,
 * fuel, crashes, the HUD, spawning, boats, the tutorial pond, breakable parts, the camera, effects
 * and the crash screenshot. The constructor restarts LevelItaly for each test. Level() builds the
 * scene and spawns the vehicle, and Land() puts both wheel sensors on the ground. Tests then press
 * the pedals and advance frames with Step. Contacts are raised through EngineHost.Touch and
 * EngineHost.Part against a single ground collider. Fill gives a component's unset serialized
 * fields placeholder objects, so scene parts that a test does not care about still exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Cinemachine;
using EazyTools.SoundManager;
using SunCubeStudio.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Drive = VehicleController.VehicleState;
using State = GameplayStateController.GameState;

/// <summary>Driving a level: the level scene's objects as the scene holds them, the vehicle spawned from
/// its prefab, contacts delivered as the physics engine would.</summary>
public class DrivingTests : GameTest
{
    /// <summary>
    /// Layer indices; masks below use 1 &lt;&lt; layer, so canisters and boat decks react only to
    /// the vehicle layer, and detectors react only to the ground layer.
    /// </summary>
    private static readonly int Ground = LayerMask.NameToLayer("Ground"), Car = LayerMask.NameToLayer("Vehicle");
    /// <summary>
    /// Field types that Fill creates as components on a new named object, rather than leaving them
    /// null.
    /// </summary>
    private static readonly Type[] SceneParts = { typeof(TextMeshProUGUI), typeof(Animator), typeof(Camera), typeof(RawImage), typeof(CinemachineVirtualCamera), typeof(CinemachineBrain) };
    /// <summary>
    /// HUD parts the tests inspect, keyed by "coins", "distance", "rpm", "wheelie", "air" and
    /// "flip"; filled by Level().
    /// </summary>
    private readonly Dictionary<string, Component> hud = new Dictionary<string, Component>();
    private Collider2D ground;
    private GameObject vehicle;
    private VehicleController car;
    private GameplayStateController gameplay;
    private ButtonInputReceiver pedals;
    private CameraFollower follower;
    private VehicleSpawner spawner;

    public DrivingTests()
    {
        // xUnit builds a new instance for each test, so every test starts in a freshly restarted
        // level scene.
        Restart("LevelItaly");
    }

    /// <summary>
    /// The first body collider; touching it to the ground is what the tests call "body down".
    /// </summary>
    private Collider2D Body => car.airDetector.bodyColliders[0];
    private PlayerController Driver => vehicle.GetComponentInChildren<PlayerController>();
    /// <summary>
    /// The tests use [0] as the front sensor and [1] as the rear, matching the order in which
    /// VehiclePrefab creates the wheels.
    /// </summary>
    private PartialGroundDetector[] Sensors => vehicle.GetComponentsInChildren<PartialGroundDetector>();

    [Theory]
    [InlineData("gas")]
    [InlineData("brake")]
    [InlineData("right")]
    [InlineData("left")]
    public void TheFirstPedalOrArrowPressStartsTheRun(string input)
    {
        Level();
        Land();
        // Thirty frames on the ground without input must not start the run.
        Step(30);
        Assert.Equal(State.WAITING_START, gameplay.gameState);

        if (input == "gas") pedals.OnGasPressed();
        if (input == "brake") pedals.OnBrakePressed();
        if (input == "right") EngineHost.Key(KeyCode.RightArrow, true);
        if (input == "left") EngineHost.Key(KeyCode.LeftArrow, true);
        // Either pedal or either arrow key must switch the state to PLAYING, show the pause button
        // and start the level's main loop.
        Step(2);

        Assert.Equal(State.PLAYING, gameplay.gameState);
        Assert.True(gameplay.gameplayHud.pauseButton.activeSelf);
        Assert.Contains(SoundManager.Audios, a => a.clip == LevelSoundEffects.instance.mainLoop);
        Step(40);
        Assert.False(gameplay.startScreen.gameObject.activeSelf);
    }

    [Fact]
    public void GasDrivesWithTheUpgradedEngineBrakeStopsThenReversesAndInTheAirThePedalsTurnTheVehicle()
    {
        Managers();
        GamePreferences prefs = GamePreferences.Instance;
        // With level-0 values from VehiclePrefab, these levels give gearbox speed 600 + 300·2 =
        // 1200, rear torque 1000·2 = 2000, front torque 2000·0.5 = 1000 at the AWD balance, tire
        // friction 1 + 1 = 2 and centre of mass (0, −2).
        prefs.SetTurboUpgrade("jeep", 1);
        prefs.SetGearboxUpgrade("jeep", 2);
        prefs.SetTireUpgrade("jeep", 1);
        prefs.SetSuspensionUpgrade("jeep", 2);
        Level();
        Land();
        WheelJoint2D front = car.frontWheelJoints[0], rear = car.rearWheelJoints[0];

        pedals.OnGasPressed();
        Step(70);
        Assert.Equal(Drive.ACCELERATING, car.state);
        // Forward drive turns the rear motor at a negative speed.
        Assert.Equal(-1200f, rear.motor.motorSpeed);
        Assert.Equal(2000f, rear.motor.maxMotorTorque);
        Assert.Equal(1000f, front.motor.maxMotorTorque);
        Assert.Equal(2f, rear.connectedBody.GetComponent<Collider2D>().sharedMaterial.friction);
        Assert.Equal(new Vector2(0f, -2f), car.vehicleBody.centerOfMass);

        // While the vehicle still moves forward at 8, the brake pedal brakes: motor speed is 0
        // with some torque. Once the vehicle stops, the same pedal reverses at +1200.
        car.vehicleBody.velocity = new Vector2(8f, 0f);
        pedals.OnGasReleased();
        pedals.OnBrakePressed();
        Step();
        Assert.Equal(Drive.BRAKING, car.state);
        Assert.Equal(0f, rear.motor.motorSpeed);
        Assert.True(rear.motor.maxMotorTorque > 0f);
        car.vehicleBody.velocity = Vector2.zero;
        Step();
        Assert.Equal(Drive.REVERSING, car.state);
        Assert.Equal(1200f, rear.motor.motorSpeed);

        // Lifting the wheels off the ground makes the vehicle airborne. In the air the held brake
        // spins it one way, and gas spins it the other.
        Land(false);
        Step(3);
        Assert.True(car.airDetector.isAiring);
        Assert.True(car.vehicleBody.angularVelocity < 0f);
        pedals.OnBrakeReleased();
        pedals.OnGasPressed();
        Step(3);
        Assert.True(car.vehicleBody.angularVelocity > 0f);
    }

    [Theory]
    [InlineData(false, false, false, "airborne")]
    [InlineData(true, false, false, "one wheel")]
    [InlineData(false, true, false, "one wheel")]
    [InlineData(true, true, false, "grounded")]
    [InlineData(false, false, true, "body down")]
    [InlineData(true, true, true, "grounded")]
    public void WheelAndBodyContactsMakeTheVehicleAirborneOneWheeledOrGrounded(bool front, bool rear, bool body, string expected)
    {
        Level();
        if (front) Touch(Sensors[0]);
        if (rear) Touch(Sensors[1]);
        if (body) Touch(Body);
        Step();

        Assert.Equal(expected == "airborne", car.airDetector.isAiring);
        Assert.Equal(expected == "one wheel", car.airDetector.isOneWheelGrounded);
        Assert.Equal(expected == "body down", car.airDetector.isPartiallyAiring);
        // The airing gravity of 0.85 set on the AirDetector applies only when fully airborne;
        // every other case keeps a scale of 1.
        Assert.Equal(expected == "airborne" ? .85f : 1f, car.vehicleBody.gravityScale);
    }

    [Theory]
    [InlineData("wheelie", 4)]
    [InlineData("air", 10)]
    [InlineData("flip", 25)]
    public void TricksShowTheirPopUpAndPayTrickCoins(string trick, int coins)
    {
        Level();
        // A wheelie is only the rear sensor on the ground while moving at 5, above the minimum
        // speed of 1. With no contacts at all the vehicle is airborne, which the air trick uses.
        if (trick == "wheelie")
        {
            Touch(Sensors[1]);
            car.vehicleBody.velocity = new Vector2(5f, 0f);
        }
        // The flip rotates the vehicle step by step through 100, 200, 280 and 350 degrees, past
        // the 340-degree angle threshold, and needs no extra frames afterwards.
        foreach (float angle in trick == "flip" ? new[] { 100f, 200f, 280f, 350f } : new float[0])
        {
            vehicle.transform.rotation = Quaternion.Euler(0f, 0f, angle);
            Step();
        }
        Step(trick == "flip" ? 0 : 60);

        Assert.Equal("Show", ((Animator)hud[trick]).currentState);
        // Each trick pays a fixed amount: 4 for a wheelie, 10 for air time and 25 for a flip. The
        // coin text shows the same amount formatted.
        Assert.Equal(coins, CoinCollector.trickCoins);
        Assert.Equal(coins.FormatToString(), ((CoinCollector)hud["coins"]).coinText.text);
    }

    [Fact]
    public void FuelRunsDownOnceTheRunStartsWarnsWhenLowAndEmptyAndStoppedEndsTheRun()
    {
        Managers();
        // Fuel upgrade level 1 gives a duration of 4·2 = 8, against 4 at level 0.
        GamePreferences.Instance.SetFuelUpgrade("jeep", 1);
        Level();
        Land();
        List<bool> warnings = new List<bool>();
        car.fuelController.LowFuelStateChanged += warnings.Add;
        // The tank stays full before the run starts.
        Step(120);
        Assert.Equal(1f, car.fuelController.GetRemainingFuelPercentage());

        pedals.OnGasPressed();
        Step(390);
        // The low-fuel warning fires once, with true, during the run.
        Assert.Equal(new[] { true }, warnings);
        // With the tank empty but the vehicle still moving, the state is NEUTRAL and the run stays
        // PLAYING. Only once it stops does the run end as OUT_OF_FUEL.
        car.vehicleBody.velocity = new Vector2(3f, 0f);
        Step(120);
        Assert.True(car.isOutOfFuel);
        Assert.Equal(Drive.NEUTRAL, car.state);
        Assert.Equal(State.PLAYING, gameplay.gameState);

        car.vehicleBody.velocity = Vector2.zero;
        Step();
        Assert.Equal(State.OUT_OF_FUEL, gameplay.gameState);
        Assert.True(gameplay.driverDown.outOfFuelState.activeSelf);
    }

    [Theory]
    [InlineData(true, true)]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void ACanisterTouchedByTheVehicleDuringTheRunFillsTheTank(bool started, bool byVehicle)
    {
        Level();
        Land();
        List<bool> warnings = new List<bool>();
        car.fuelController.LowFuelStateChanged += warnings.Add;
        FuelCanister canister = Add<FuelCanister>("Fuel canister");
        // The canister reacts only to the vehicle layer, so a touch by the ground collider must
        // not fill the tank.
        canister.collisionMask = 1 << Car;
        car.vehicleBody.velocity = new Vector2(3f, 0f);
        if (started) pedals.OnGasPressed();
        // Level 0 holds 4 units of fuel, and 250 frames of driving must empty it. Without a start
        // the tank stays full.
        Step(250);
        Assert.Equal(started, car.isOutOfFuel);

        EngineHost.Touch(byVehicle ? Body : ground, Trigger(canister));
        Step();

        bool fills = started && byVehicle;
        Assert.Equal(fills, !canister.gameObject.activeSelf);
        Assert.Equal(fills, SoundManager.Audios.Any(a => a.clip?.name == "fuel"));
        Assert.Equal(started && !fills, car.isOutOfFuel);
        // A refill raises a second warning with false. A run that emptied but was not refilled has
        // only the true warning, and an unstarted run has none.
        Assert.Equal(fills ? new[] { true, false } : started ? new[] { true } : new bool[0], warnings);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheDriversHeadOrBodyHittingTheGroundEndsTheRunWithTheBannerThenTheGameOverScreen(bool head)
    {
        Level();
        Land();
        pedals.OnGasPressed();
        Step(10);
        PlayerController driver = Driver;

        // The head ends the run as HEAD_FLIP and the body as DRIVER_DOWN. The matching banner
        // state shows, the HUD hides, and the driver's mount joints are removed.
        Touch(head ? driver.playerHead : driver.playerBody);
        Step();
        State ending = head ? State.HEAD_FLIP : State.DRIVER_DOWN;
        Assert.True(car.isGameOver);
        Assert.Equal(ending, gameplay.gameState);
        Assert.Equal("Show", gameplay.driverDown.GetComponent<Animator>().currentState);
        Assert.Equal(head, gameplay.driverDown.headFlipState.activeSelf);
        Assert.Equal(!head, gameplay.driverDown.driverDownState.activeSelf);
        Assert.Equal("Hide", gameplay.gameplayHud.GetComponent<Animator>().currentState);
        Assert.Empty(driver.playerBody.GetComponents<Joint2D>());
        // A later hit by the other part must not change the ending already chosen.
        Touch(head ? driver.playerBody : driver.playerHead);
        Step();
        Assert.Equal(ending, gameplay.gameState);

        // After the banner, the run moves on to GAME_OVER and shows the game-over screen.
        Step(360);
        Assert.Equal(State.GAME_OVER, gameplay.gameState);
        Assert.Equal("Show", gameplay.gameOver.GetComponent<Animator>().currentState);
    }

    [Fact]
    public void TheDistanceReadoutKeepsTheFurthestPointAndTheRpmHandFollowsTheEngine()
    {
        Managers();
        GamePreferences.Instance.SetVehicleBestDistance("jeep", 100, "Italy");
        Level();
        Land();
        Transform hand = hud["rpm"].transform;
        pedals.OnGasPressed();
        Step(31);
        // The hand's angle range is 10 to 170. After 31 frames of gas it must sit near the middle,
        // between 85 and 91 degrees.
        Assert.InRange(hand.localRotation.eulerAngles.z, 85f, 91f);

        Vector3 start = vehicle.transform.position;
        // Moving 123.4 units past the start shows "123 M" and beats the saved best of 100. Moving
        // back to 50 must keep 123 as the distance reached.
        vehicle.transform.position = start + new Vector3(123.4f, 0f, 0f);
        Step();
        Assert.Equal("123 M", ((TextMeshProUGUI)hud["distance"]).text);
        Assert.True(NewRecordDistance.isNewRecord);
        vehicle.transform.position = start + new Vector3(50f, 0f, 0f);
        Step();
        Assert.Equal(123, DistanceTracker.DistanceReached);

        pedals.OnGasReleased();
        Step(60);
        // With gas released, the hand settles back on the 10-degree minimum.
        Assert.Equal(10f, hand.localRotation.eulerAngles.z);
    }

    [Theory]
    [InlineData("pirate", "pirate")]
    [InlineData(null, "pilot")]
    public void TheDriverWearsTheEquippedCostumeOrTheDefaultOne(string equipped, string worn)
    {
        Managers();
        // When nothing is equipped, the driver must wear "pilot", the first costume Level() puts
        // in the catalogue.
        if (equipped != null)
        {
            GamePreferences prefs = GamePreferences.Instance;
            prefs.SetCostumeHat(equipped);
            prefs.SetCostumeHead(equipped);
            prefs.SetCostumeTop(equipped);
            prefs.SetCostumeBottom(equipped);
            prefs.SetCostumeProp(equipped);
        }
        Level();

        Assert.All(Driver.customizations.pieces, piece =>
        {
            Assert.True(piece.gameObject.activeSelf);
            // Costume names each sprite "<tag> <Piece>", so every active piece must show the
            // expected costume's sprite.
            Assert.Equal(worn + " " + piece.piece, piece.GetComponent<SpriteRenderer>().sprite.name);
        });
    }

    [Theory]
    [InlineData("garage", "Jeep")]
    [InlineData("testing", "Test car")]
    [InlineData("scene", "Scene car(Clone)")]
    public void TheSpawnerPutsTheChosenVehicleInTheLevelAndHooksTerrainCamerasAndDirtToIt(string spawn, string name)
    {
        Level(spawn);

        Assert.Equal(name, vehicle.name);
        Assert.Same(car, GameStateManager.Instance.CurrentVehicleController);
        // The garage and testing vehicles appear at the spawner's position (3, 1). The scene car
        // already exists and stays at the origin, and whichever is used is hooked to the terrain,
        // both cameras and the dirt emitters.
        Assert.Equal(spawn == "scene" ? Vector3.zero : spawner.transform.position, vehicle.transform.position);
        Assert.Same(vehicle.transform, spawner.terrain.agent);
        Assert.Same(vehicle.transform, follower.VehicleVCam.Follow);
        Assert.Same(Driver.playerHead.transform, follower.PlayerVCam.Follow);
        WheelDirtEmitter[] dirt = vehicle.GetComponentsInChildren<WheelDirtEmitter>();
        Assert.Equal(2, dirt.Length);
        // Each wheel's dirt emitter is made from the spawner's dirt prefab and parented to the
        // vehicle.
        Assert.All(dirt, wheel => Assert.Same(vehicle.transform, wheel.emitionController.transform.parent));
    }

    [Fact]
    public void ABoatPushesWhileTheVehicleIsAboardUntilItTouchesGround()
    {
        Level();
        Land();
        Rigidbody2D boat = Add<Rigidbody2D>("Boat");
        BoatPusher pusher = Part<BoatPusher>(boat.gameObject, "Deck");
        pusher.boat = boat; pusher.pushDelay = .5f; pusher.pushStartImpulseForce = 4f; pusher.constantPushForce = 50f; pusher.triggerMask = 1 << Car;
        pusher.groundDetector = Part<BoatPushedGroundDetector>(boat.gameObject, "Keel");
        pusher.groundDetector.groundMask = 1 << Ground;
        Collider2D deck = Trigger(pusher);

        // The body boards, leaves and boards the deck again. After 20 frames it counts as on the
        // boat, but the boat has not moved yet.
        EngineHost.Touch(Body, deck);
        Step(10);
        EngineHost.Part(Body, deck);
        Step(10);
        EngineHost.Touch(Body, deck);
        Step(20);
        Assert.True(car.IsOnBoat);
        Assert.Equal(0f, boat.velocity.x);
        // Braking from forward speed 5 ends in REVERSING, which starts the boat at more than the
        // push impulse of 4. The constant push then keeps it speeding up.
        car.vehicleBody.velocity = new Vector2(5f, 0f);
        pedals.OnBrakePressed();
        Step(30);
        Assert.Equal(Drive.REVERSING, car.state);
        float speed = boat.velocity.x;
        Assert.True(speed > 4f);
        Step(2);
        Assert.True(boat.velocity.x > speed);

        // Once the keel touches ground, the push stops and the speed holds. Parting the body from
        // the deck leaves the boat.
        EngineHost.Touch(Trigger(pusher.groundDetector), ground);
        speed = boat.velocity.x;
        Step();
        Assert.Equal(speed, boat.velocity.x);
        EngineHost.Part(Body, deck);
        Assert.False(car.IsOnBoat);
    }

    [Theory]
    [InlineData("LevelDownhill")]
    [InlineData("LevelItaly")]
    public void InTheTutorialLevelThePondEndsTheRunAsASuccess(string scene)
    {
        Restart(scene);
        bool tutorial = scene == "LevelDownhill";
        Level();
        Land();
        DemoLevelManager demo = tutorial ? Tutorial() : null;
        // The mouse click and release happen before the run starts, in both the tutorial and the
        // ordinary level.
        EngineHost.Mouse(0, true);
        Step();
        EngineHost.Mouse(0, false);
        Step();
        pedals.OnGasPressed();
        Collider2D pond = Trigger(Add<PondCollision>("Pond"));
        Step(2);
        Assert.Equal(State.PLAYING, gameplay.gameState);

        EngineHost.Touch(Body, pond);
        Step(2);
        // Only LevelDownhill treats the pond as the end: IN_POND with the out-of-fuel banner and
        // an emptied tank. The Italy level keeps PLAYING, and its fuel capacity stays at the
        // level-0 value of 4.
        Assert.Equal(tutorial ? State.IN_POND : State.PLAYING, gameplay.gameState);
        Assert.Equal(tutorial, gameplay.driverDown.outOfFuelState.activeSelf);
        Assert.Equal(tutorial ? 0f : 4f, car.fuelController.fuelCapacity);
        Step(360);
        if (tutorial)
        {
            Assert.True(demo.SuccessPanel.activeSelf);
            Assert.True(demo.DriverLicenseDialog.activeSelf);
        }
    }

    [Fact]
    public void ARemovablePartComesOffAtItsFirstHitAndTheRollCageOnceItsDurabilityIsUsedUp()
    {
        Level();
        VehicleRemovablePart bumper = vehicle.GetComponentInChildren<VehicleRemovablePart>();
        VehicleRollcage cage = vehicle.GetComponentInChildren<VehicleRollcage>();
        // A hit from the vehicle's own body does not detach the bumper; only the ground hit below
        // does, which also moves it to the RemovedVehiclePart layer.
        EngineHost.Touch(bumper.GetComponent<Collider2D>(), Body);
        Step();
        Assert.NotEmpty(bumper.GetComponents<Joint2D>());

        Touch(bumper);
        Step();
        Assert.Empty(bumper.GetComponents<Joint2D>());
        Assert.Equal(LayerMask.NameToLayer("RemovedVehiclePart"), bumper.gameObject.layer);

        // The roll cage adds up its impacts against a durability of 15. This single contact gives
        // a total of 12, so the cage stays on at first. With the contact still held, it comes off
        // within 10 more frames.
        EngineHost.Touch(cage.GetComponent<Collider2D>(), ground, new Vector2(6f, 8f));
        Step();
        Assert.Equal(12f, cage.totalImpact);
        Assert.NotEmpty(cage.GetComponents<Joint2D>());
        Step(10);
        Assert.Empty(cage.GetComponents<Joint2D>());

        Step(420);
        // == null uses Unity's overloaded equality, so this checks that both parts were destroyed
        // after enough frames.
        Assert.True(bumper == null);
        Assert.True(cage == null);
    }

    [Fact]
    public void TheCameraZoomsWithSpeedTheEngineSoundsThroughTheRunAndACrashTurnsTheCameraToTheDriver()
    {
        Level();
        Land();
        VehicleEngineSoundController engine = vehicle.GetComponent<VehicleEngineSoundController>();
        AudioClip[] loops = { engine.engineIdle, engine.engineLowRpm, engine.engineHighRpm };
        // No engine loop plays before the run. After 240 frames of gas, all three play looping at
        // full engine volume.
        Assert.DoesNotContain(SoundManager.Audios, a => loops.Contains(a.clip));
        pedals.OnGasPressed();
        Step(240);
        Assert.All(loops, clip => Assert.Contains(SoundManager.Audios, a => a.clip == clip && a.audioSource.loop));
        Assert.Equal(1f, engine.engineVolume);

        // Half the maximum speed must set the vehicle camera's field of view to 60.
        car.vehicleBody.velocity = new Vector2(vehicle.GetComponent<VehicleUpgradeManager>().GetMaxVehicleSpeed() / 2f, 0f);
        Step(3);
        Assert.Equal(60f, follower.VehicleVCam.m_Lens.FieldOfView);

        // A head crash switches to the driver camera, fades the engine out and finally freezes
        // time.
        Touch(Driver.playerHead);
        Step(240);
        Assert.True(follower.PlayerVCam.gameObject.activeSelf);
        Assert.False(follower.VehicleVCam.gameObject.activeSelf);
        Assert.True(engine.engineVolume < .05f);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void ExhaustDirtAndLandingDustFollowTheVehiclesState()
    {
        Level();
        ParticleSystem exhaust = vehicle.GetComponentInChildren<VehicleExhaustController>().GetComponent<ParticleSystem>();
        WheelDirtEmitter dirt = car.rearWheelJoints[0].connectedBody.GetComponent<WheelDirtEmitter>();
        ParticleSystem dust = dirt.emitionController.GetComponent<ParticleSystem>();
        pedals.OnGasPressed();
        Step(3);

        Land();
        Touch(dirt);
        Step(2);
        Assert.True(dirt.GetComponent<WheelLandingEffect>().ps.isPlaying);
        Assert.Contains(SoundManager.Audios, a => a.clip?.name.StartsWith("wheelLanding") == true);
        // The exhaust runs at its emission limit of 20 while gas is held. Dust follows the dirt
        // prefab's rate of 30 only once the vehicle moves at 6. Both drop to 0 when gas is
        // released.
        Assert.Equal(20f, exhaust.rateOverTime);
        Assert.Equal(0f, dust.rateOverTime);
        car.vehicleBody.velocity = new Vector2(6f, 0f);
        Step(2);
        Assert.Equal(30f, dust.rateOverTime);

        pedals.OnGasReleased();
        Step(2);
        Assert.Equal(0f, exhaust.rateOverTime);
        Assert.Equal(0f, dust.rateOverTime);
    }

    [Fact]
    public void AtTheCrashTheScreenshotIsSavedForSharingAndShownOnTheShareImage()
    {
        Level();
        Land();
        pedals.OnGasPressed();
        Step(10);
        vehicle.transform.position += new Vector3(42f, 0f, 0f);
        Step();

        Touch(Driver.playerHead);
        Step(2);

        string path = Application.persistentDataPath + "/screenshot.png";
        // These are the first four bytes of a PNG signature, so the saved screenshot is a PNG.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(path).Take(4));
        Texture shared = gameplay._shareScreenshotRawImageField.texture;
        Assert.Equal("Death-share-screenshot", shared.name);
        // 64 is the width Level() gives the screenshot camera.
        Assert.Equal(64, shared.width);
        ScreenshotDisplay overlay = MonoSingleton<ScreenshotDisplay>.Instance;
        Assert.Equal("Italy", ((TextMeshProUGUI)EngineHost.Get(overlay, "_levelTextField")).text);
        // The overlay shows the level name and the 42 units driven before the crash.
        Assert.Equal("42 M", ((TextMeshProUGUI)EngineHost.Get(overlay, "_distanceTextField")).text);
        Step(360);
        gameplay.gameOver.OnSharePressed();
        // Sharing on the game-over screen sends the screenshot saved at the crash.
        Assert.Equal(path, NativeShare.LastSharedFile);
    }

    #region The level scene

    private static void Step(int frames = 1) => EngineHost.Step(frames);

    private void Touch(Component part, bool touching = true)
    {
        // Every contact in these tests is with the single ground collider made by Level().
        if (touching) EngineHost.Touch(part.GetComponent<Collider2D>(), ground);
        else EngineHost.Part(part.GetComponent<Collider2D>(), ground);
    }

    private void Land(bool touching = true)
    {
        foreach (PartialGroundDetector sensor in Sensors) Touch(sensor, touching);
    }

    private static T Part<T>(GameObject parent, string name, int layer = 0) where T : Component
    {
        GameObject go = new GameObject(name);
        go.layer = layer;
        go.transform.SetParent(parent.transform);
        // Transform already exists on every new GameObject, so it is returned rather than added.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    private static T Inactive<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        // The object starts inactive, so the component's Awake waits until the object is
        // activated.
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    private static Collider2D Trigger(Component owner)
    {
        Collider2D trigger = owner.gameObject.AddComponent<Collider2D>();
        trigger.isTrigger = true;
        return trigger;
    }

    /// <summary>Gives a component's unset serialized objects, clips, texts, animators and cameras plain ones named after the field.</summary>
    private static T Fill<T>(T component)
    {
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(component) == null))
        {
            // A GameObject field gets a new inactive object that carries an Animator.
            if (field.FieldType == typeof(GameObject)) field.SetValue(component, Inactive<Animator>(field.Name).gameObject);
            if (field.FieldType == typeof(AudioClip)) field.SetValue(component, new AudioClip { name = field.Name });
            // A scene-part field gets its component on a new object that also carries
            // UILocalization.
            if (SceneParts.Contains(field.FieldType)) field.SetValue(component, Add<UILocalization>(field.Name).gameObject.AddComponent(field.FieldType));
        }
        return component;
    }

    /// <summary>
    /// Builds the three upgrade levels 0, 1 and 2 from the given function.
    /// </summary>
    private static T[] Levels<T>(Func<int, T> level) => Enumerable.Range(0, 3).Select(level).ToArray();

    private static PlayerCostumeSetting Costume(string tag)
    {
        PlayerCostumeSetting costume = ScriptableObject.CreateInstance<PlayerCostumeSetting>();
        EngineHost.Set(costume, "costumeTag", tag);
        string[] parts = { "hat", "head", "torso", "shoulder", "forearmFront", "forearmBack", "bottom", "thigh", "shin", "foot", "prop" };
        for (int i = 0; i < parts.Length; i++)
        {
            // The sprite name uses the enum value at the same index, so the parts array must list
            // parts in the Piece enum's order.
            EngineHost.Set(costume, parts[i], new Sprite { name = tag + " " + (PlayerCostumePiece.Piece)i });
        }
        return costume;
    }

    /// <summary>The jeep's prefab: body, two wheels with ground sensors, exhaust, breakable parts and the driver.</summary>
    private static GameObject VehiclePrefab(string name)
    {
        GameObject root = EngineHost.Prefab(name);
        root.tag = "Vehicle"; root.layer = Car;
        root.AddComponent<Rigidbody2D>();
        VehicleController c = root.AddComponent<VehicleController>();
        VehicleUpgradeManager upgrades = root.AddComponent<VehicleUpgradeManager>();
        AirDetector air = root.AddComponent<AirDetector>();
        root.AddComponent<VehicleFuelController>();
        VehicleMotionController motion = root.AddComponent<VehicleMotionController>();
        VehicleEngineSoundController engine = Fill(root.AddComponent<VehicleEngineSoundController>());
        root.AddComponent<VehicleInputReciever>().motionController = motion;
        motion.airDetector = air; motion.wheelController = engine.controller = c; engine.engineVolume = 1f;

        upgrades.nonChangeableID = "jeep";
        // Each table's level i gives: torque 1000·(i+1), gearbox speed 600+300·i, friction 1+i,
        // centre of mass (0, −i), fuel duration 4·(i+1), and an AWD balance of 0.5 at every level.
        upgrades.engineUpgrades = Levels(i => new VehicleUpgradeManager.EngineUpgrade { torque = 1000 * (i + 1), turboLag = 1 });
        upgrades.gearboxUpgrades = Levels(i => new VehicleUpgradeManager.GearboxUpgrade { speed = 600 + 300 * i });
        upgrades.tireUpgrades = Levels(i => new VehicleUpgradeManager.TireUpgrade { friction = 1 + i, minFriction = .5f });
        upgrades.suspensionUpgrades = Levels(i => new VehicleUpgradeManager.SuspensionUpgrade { centerOfMass = new Vector2(0, -i) });
        upgrades.fuelUpgrades = Levels(i => new VehicleUpgradeManager.FuelUpgrade { duration = 4 * (i + 1) });
        upgrades.awdUpgrades = Levels(i => new VehicleUpgradeManager.AwdUpgrade { balance = .5f });

        c.RwdPower = 1f; c.forwardTorqueMin = 100f; c.brakeTorque = 500f;
        c.brakeDelivery.duration = .5f; c.torqueDelivery.decreaseFactor = 2f;
        c.centerOfMass = Part<Transform>(root, "Center of mass");
        air.obstaclesMask = 1 << Ground; air.airingGravity = .85f;
        // The body collider is on the vehicle layer; the air detector checks it against the ground
        // mask.
        air.bodyColliders = new[] { Part<Collider2D>(root, "Body", Car) };
        VehicleExhaustController exhaust = Part<ParticleSystem>(root, "Exhaust").gameObject.AddComponent<VehicleExhaustController>();
        exhaust.maxEmissionLimit = 20f; exhaust.maxSpeedForEmission = 10f;

        // The front wheel is built first, so its sensor comes first in Sensors. Each wheel's joint
        // becomes the only entry of its front or rear joint array.
        foreach (bool isFront in new[] { true, false })
        {
            Rigidbody2D wheel = Part<Rigidbody2D>(root, isFront ? "Front wheel" : "Rear wheel", Car);
            wheel.gameObject.AddComponent<CircleCollider2D>();
            wheel.gameObject.AddComponent<WheelDirtEmitter>();
            WheelLandingEffect landing = wheel.gameObject.AddComponent<WheelLandingEffect>();
            landing.ps = Part<ParticleSystem>(wheel.gameObject, "Landing dust");
            landing.groundMask = landing.anySurfaceGroundMask = 1 << Ground; landing.airDetector = air;
            PartialGroundDetector sensor = Part<PartialGroundDetector>(wheel.gameObject, "Ground sensor", Car);
            Trigger(sensor);
            // Each wheel's ground sensor is a trigger that senses only the ground layer, and it
            // feeds both the air detector and the landing effect.
            sensor.anyGroundSurface = 1 << Ground;
            landing.groundDetector = sensor.gameObject.AddComponent<WheelGroundDetector>();
            landing.groundDetector.groundCollisionMask = 1 << Ground; landing.groundDetector.wheelEffect = landing;
            WheelJoint2D[] joint = { root.AddComponent<WheelJoint2D>() };
            joint[0].connectedBody = wheel;
            if (isFront) { c.frontWheelJoints = joint; air.frontPartialDetector = sensor; }
            else { c.rearWheelJoints = joint; air.rearPartialDetector = sensor; }
        }

        VehicleRemovablePart bumper = Part<VehicleRemovablePart>(root, "Bumper", Car);
        VehicleRollcage cage = Part<VehicleRollcage>(root, "Roll cage", Car);
        bumper.controller = cage.controller = c;
        // The roll cage breaks once its accumulated impact passes a durability of 15.
        cage.minImpactForce = 1f; cage.maxImpactForce = 20f; cage.stayImpactForce = 2f; cage.durability = 15f;
        foreach (Component part in new Component[] { bumper, cage })
        {
            part.gameObject.AddComponent<SpriteRenderer>();
            part.gameObject.AddComponent<Collider2D>();
            part.gameObject.AddComponent<Joint2D>();
        }

        PlayerController player = Part<PlayerController>(root, "Driver");
        player.groundCollisionMask = 1 << Ground;
        player.customizations = player.gameObject.AddComponent<CustomizationPlayerController>();
        // Costume pieces are created in enum order, one child per Piece value.
        player.customizations.pieces = Enum.GetValues(typeof(PlayerCostumePiece.Piece)).Cast<PlayerCostumePiece.Piece>().Select(p =>
        {
            PlayerCostumePiece piece = Part<SpriteRenderer>(player.gameObject, p.ToString()).gameObject.AddComponent<PlayerCostumePiece>();
            piece.piece = p;
            return piece;
        }).ToArray();
        player.playerBody = Part<Rigidbody2D>(player.gameObject, "Torso");
        player.playerHead = Part<Rigidbody2D>(player.gameObject, "Head");
        foreach (Rigidbody2D part in new[] { player.playerBody, player.playerHead })
        {
            part.gameObject.AddComponent<Collider2D>();
            PlayerCollisionDetection detection = part.gameObject.AddComponent<PlayerCollisionDetection>();
            // Head and body each get a collision detector. isHead tells them apart, which decides
            // between HEAD_FLIP and DRIVER_DOWN.
            detection.isHead = part == player.playerHead; detection.controller = player;
        }
        // The mount joint ties the driver's torso to the vehicle; a crash removes it.
        player.vehicleMountJoints = new[] { player.playerBody.gameObject.AddComponent<Joint2D>() };
        return root;
    }

    /// <summary>The level scene: managers kept from the boot scene, the spawner, cameras, HUD and gameplay controller.
    /// <paramref name="spawn"/>: "garage" (the vehicle chosen in the garage), "testing" (none chosen), "scene" (already there).</summary>
    private void Level(string spawn = "garage")
    {
        // Managers() is called only if no GameStateManager exists yet, so tests that set
        // preferences first keep them.
        if (GameStateManager.Instance == null) Managers();
        GameStateManager.Instance.SelectedLevel = "Italy";
        Fill(AudioController.instance).gameObject.AddComponent<FacebookManager>();
        AudioController.instance.gameObject.AddComponent<PlayerCustomizations>().costumes = new[] { Costume("pilot"), Costume("pirate") };
        // The scene car is instantiated before the spawner is added; the tests expect the spawner
        // to adopt it instead of spawning.
        if (spawn == "scene") UnityEngine.Object.Instantiate(VehiclePrefab("Scene car"));

        spawner = Add<VehicleSpawner>("Vehicle spawner");
        spawner.transform.position = new Vector3(3f, 1f, 0f);
        spawner.terrain = Add<QuickTerrain2D.QuickTerrain>("Terrain");
        spawner.testingVehiclePrefab = VehiclePrefab("Test car");
        spawner.particleSystemPrefab = EngineHost.Prefab("Dirt");
        spawner.particleSystemPrefab.AddComponent<ParticleSystem>();
        spawner.particleSystemPrefab.AddComponent<DirtEmitionController>().emissionRate = 30f;
        // The garage choice is a static field. A null value stands for the "testing" case, where
        // the spawner falls back to testingVehiclePrefab.
        GarageVehicleCamera.selectedVehiclePrefab = spawn == "testing" ? null : VehiclePrefab("Jeep");
        ground = Add<Rigidbody2D>("Ground").gameObject.AddComponent<Collider2D>();
        ground.gameObject.layer = Ground;

        Camera main = Add<Camera>("Main camera");
        main.tag = "MainCamera";
        follower = Fill(main.gameObject.AddComponent<CameraFollower>());
        // The driver camera starts off, so the tests can see it turn on after a crash.
        follower.PlayerVCam.gameObject.SetActive(false);
        follower.slowdownOnDismount = true; follower.minTimeScale = .2f; follower.slowdownDuration = follower.gameoverStopDuration = 1f;
        CameraZoom zoom = Fill(main.gameObject.AddComponent<CameraZoom>());
        zoom.cameraFollower = follower; zoom.minOrtho = 50f; zoom.maxOrtho = 70f; zoom.lerpFactor = zoom.screenPositionDamping = 1f;
        Add<Camera>("Parallax camera").gameObject.AddComponent<ParallaxCamera>();
        Add<ScreenCaptureHandler>("Screen capture");
        // A 64 × 32 screenshot keeps the crash capture small; its width is checked in the
        // screenshot test.
        EngineHost.Set(EngineHost.Set(Add<ScreenshotCameraController>("Screenshot camera"), "_screenshotWidth", 64), "_screenshotHeight", 32);
        Fill(Add<ScreenshotDisplay>("Screenshot overlay"));
        Fill(Add<LevelSoundEffects>("Level music"));

        hud["coins"] = Fill(Add<CoinCollector>("Coins"));
        // The coin collector is tagged "Coin Collector" so that the tricks can find it.
        hud["coins"].tag = "Coin Collector";
        hud["distance"] = Add<TextMeshProUGUI>("Distance");
        hud["distance"].gameObject.AddComponent<DistanceTracker>();
        HudRpmHand rpm = Add<HudRpmHand>("Rpm hand");
        rpm.minAngle = 10f; rpm.maxAngle = 170f;
        hud["rpm"] = rpm;
        Fill(Add<NewRecordDistance>("New record"));
        WheelieTrickController wheelie = Fill(Add<WheelieTrickController>("Wheelie"));
        wheelie.wheelieDelay = .5f; wheelie.minVelocityThreshold = 1f;
        hud["wheelie"] = wheelie.revealAnimator;
        AirTrickController air = Fill(Add<AirTrickController>("Air time"));
        air.airingDelay = .5f; air.coinRewardRate = .2f; air.coinRewardAmount = 2;
        hud["air"] = air.revealAnimator;
        BackFlipTrickController flip = Fill(Add<BackFlipTrickController>("Back flip"));
        flip.angleThreshold = 340;
        hud["flip"] = flip.revealAnimator;
        pedals = Add<ButtonInputReceiver>("Pedals");

        gameplay = Fill(Add<GameplayStateController>("Gameplay"));
        gameplay.tag = "GameplayController";
        gameplay.gameplayHud = Fill(Add<CanvasGroup>("HUD").gameObject.AddComponent<GameplayHudController>());
        gameplay.gameplayHud.gameObject.AddComponent<Animator>();
        gameplay.startScreen = Fill(Add<GameplayStartScreenController>("Start screen"));
        gameplay.driverDown = Fill(Inactive<Animator>("Driver down").gameObject.AddComponent<DriverDownHUDController>());
        gameplay.gameOver = Fill(Inactive<Animator>("Game over").gameObject.AddComponent<GameoverController>());
        gameplay.gameOver.gameObject.AddComponent<CanvasGroup>();

        // Two steps let the spawner create the vehicle, which is then found by its "Vehicle" tag.
        Step(2);
        vehicle = GameObject.FindGameObjectWithTag("Vehicle");
        car = vehicle.GetComponent<VehicleController>();
    }

    /// <summary>The tutorial level's manager with its hints and panels.</summary>
    private DemoLevelManager Tutorial()
    {
        DemoLevelManager demo = Fill(Inactive<Animator>("Tutorial").gameObject.AddComponent<DemoLevelManager>());
        // The tutorial is wired to the gameplay HUD and two pedal buttons while it is inactive,
        // then activated last, so its start-up code sees them all.
        EngineHost.Set(demo, "_hudController", gameplay.gameplayHud);
        demo.ControlButtons = new[] { Add<Button>("Gas pedal"), Add<Button>("Brake pedal") };
        demo.DriverLicenseDialog.AddComponent<DriversLicenseDialogue>();
        demo.gameObject.SetActive(true);
        return demo;
    }

    #endregion
}

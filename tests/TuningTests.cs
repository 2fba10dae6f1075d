/*
 * Tests the tuning parts feature: the Tuning screen's slots, the controller's saved levels,
 * pieces, coins and equipped slots, and the fume boost applied while fuel is low. Helpers build
 * each piece by hand: the controller on the shared managers object with fixed settings, the screen
 * with a wired slot prefab, a wallet and a vehicle. Tests seed SecurePlayerPrefs keys of the form
 * vehicle:part:level or :pieces before building, then drive the code through taps, controller
 * calls and stepped frames. Restart followed by a rebuild checks what the preferences kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SecPlayerPrefs;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TuningTests : GameTest
{
    /// <summary>
    /// Short aliases for the two vehicles the tests switch between; the int value of each is what
    /// SetSelectedVehicleIndex stores.
    /// </summary>
    private const VehicleUpgradeManager.Vehicle Buggy = VehicleUpgradeManager.Vehicle.Buggy;
    private const VehicleUpgradeManager.Vehicle Yugo = VehicleUpgradeManager.Vehicle.Yugo;

    /// <summary>The scene's settings: every part type with three levels (boost 1.5, 2, 2.5; 100 coins and 3 pieces each).</summary>
    private static List<TuningPartSettings> Settings()
    {
        // One entry per TuningPartType value, so the screen lists as many parts as the enum has
        // values. Level n reads element n-1: a part at level 2 boosts by 2f, which the upgrade
        // test checks.
        return Enum.GetValues(typeof(TuningPartType)).Cast<TuningPartType>().Select(type => new TuningPartSettings
        {
            Type = type,
            PartDescription = new TuningPartDescription { Name = type.ToString() },
            Settings = new[] { 1.5f, 2f, 2.5f }.Select(v => new TuningPartSettingsElement
            {
                Values = new List<TuningPartValue> { new TuningPartValue { Type = TuningPartValueType.Boost, Value = v } },
                Cost = 100,
                Pieces = 3
            }).ToList()
        }).ToList();
    }

    /// <summary>The persistent manager object carrying the tuning parts controller with the scene's settings.</summary>
    private static TuningPartsController Tuning(VehicleUpgradeManager.Vehicle selected)
    {
        GameObject managers = Managers();
        // The object is inactive while the component is added, so Unity holds back its Awake and
        // OnEnable until the settings field below has been set.
        managers.SetActive(false);
        TuningPartsController tuning = EngineHost.Set(managers.AddComponent<TuningPartsController>(), "TuningPartSettings", Settings());
        managers.SetActive(true);
        // The selection is stored after activation. Tests that call OnVehicleChanged themselves
        // depend on it, and changing it later only takes effect after another OnVehicleChanged
        // call.
        GamePreferences.Instance.SetSelectedVehicleIndex((int)selected);
        return tuning;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>The Tuning scene: the screen with its slot prefab, the three equipment roots and the parts list.</summary>
    private static TuningScreen Screen()
    {
        GameObject prefab = EngineHost.Prefab("Slot");
        prefab.AddComponent<RectTransform>();
        prefab.AddComponent<Animator>();
        TuningSlotUI slot = prefab.AddComponent<TuningSlotUI>();
        // Each field is set by name through reflection to a bare child object, so these names must
        // match TuningSlotUI's own fields.
        foreach (string field in new[] { "upgradeArrow", "progressBarFilled", "EquipText", "UpequipText", "inactiveMask", "wrapper" })
        {
            EngineHost.Set(slot, field, Child(prefab, field));
        }
        EngineHost.Set(slot, "icon", Child(prefab, "icon").AddComponent<Image>());
        EngineHost.Set(slot, "progressBar", Child(prefab, "progressBar").AddComponent<Image>());
        EngineHost.Set(slot, "countText", Child(prefab, "countText").AddComponent<TextMeshProUGUI>());
        EngineHost.Set(slot, "levelText", Child(prefab, "levelText").AddComponent<TextMeshProUGUI>());
        // SlotButton is set directly because Tap invokes its onClick.
        slot.SlotButton = Child(prefab, "button").AddComponent<Button>();

        TuningScreen screen = Add<TuningScreen>("Tuning Screen");
        EngineHost.Set(screen, "slotPrefab", slot);
        EngineHost.Set(screen, "availableRoot", new GameObject("Parts").transform);
        // Three equipment roots, indices 0 to 2, which Equipped reads by position.
        EngineHost.Set(screen, "equipedRoots", Enumerable.Range(0, 3).Select(i => new GameObject("Slot " + i).transform).ToList());
        // One frame is stepped before the screen is handed back, because the tests read the
        // children of these roots right away.
        EngineHost.Step();
        return screen;
    }

    private static TuningSlotUI Part(TuningScreen screen, TuningPartType type)
    {
        // Treats the part's enum value as its child index, so it depends on the list being laid
        // out in enum order.
        return ((Transform)EngineHost.Get(screen, "availableRoot")).GetChild((int)type).GetComponent<TuningSlotUI>();
    }

    private static TuningSlotUI Equipped(TuningScreen screen, int slot)
    {
        // Each root's first child is its slot UI. An empty slot still has one, since the tests
        // check isEmpty on it.
        return ((List<Transform>)EngineHost.Get(screen, "equipedRoots"))[slot].GetChild(0).GetComponent<TuningSlotUI>();
    }

    private static void Tap(TuningSlotUI slot, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            // Invoking onClick runs the listeners directly, with no pointer events, once per
            // requested tap.
            slot.SlotButton.onClick.Invoke();
        }
    }

    private static CoinCounter Wallet(int coins)
    {
        // The stored coins are set before the counter is created. Later asserts compare both the
        // counter and the preferences.
        GamePreferences.Instance.SetCoins(coins);
        CoinCounter wallet = Add<CoinCounter>("Wallet");
        wallet.coinText = Add<TextMeshProUGUI>("Coins");
        wallet.gemText = Add<TextMeshProUGUI>("Gems");
        wallet.coinAnimator = Add<Animator>("Coin animation");
        return wallet;
    }

    /// <summary>A level's vehicle tagged "Vehicle", with a tank lasting 10 s; it goes low after 7.5 s.</summary>
    private static VehicleFuelController Vehicle(VehicleUpgradeManager.Vehicle kind)
    {
        GameObject car = new GameObject(kind.ToString());
        car.tag = "Vehicle";
        car.SetActive(false);
        car.AddComponent<Rigidbody2D>();
        car.AddComponent<VehicleController>().centerOfMass = Child(car, "Center of mass").transform;
        car.AddComponent<VehicleFuelController>();
        car.AddComponent<VehicleMotionController>();
        AirDetector air = car.AddComponent<AirDetector>();
        // A single detector component serves as both the front and the rear sensor.
        air.frontPartialDetector = air.rearPartialDetector = car.AddComponent<PartialGroundDetector>();
        VehicleUpgradeManager upgrades = car.AddComponent<VehicleUpgradeManager>();
        upgrades.vehicle = kind;
        upgrades.nonChangeableID = kind.ToString().ToLower();
        // Each upgrade array has one entry, so level index 0 is the only one there is.
        upgrades.engineUpgrades = new[] { new VehicleUpgradeManager.EngineUpgrade { torque = 100, turboLag = 1 } };
        upgrades.gearboxUpgrades = new[] { new VehicleUpgradeManager.GearboxUpgrade() };
        upgrades.tireUpgrades = new[] { new VehicleUpgradeManager.TireUpgrade() };
        upgrades.suspensionUpgrades = new[] { new VehicleUpgradeManager.SuspensionUpgrade() };
        upgrades.awdUpgrades = new[] { new VehicleUpgradeManager.AwdUpgrade() };
        upgrades.fuelUpgrades = new[] { new VehicleUpgradeManager.FuelUpgrade { duration = 10 } };
        car.SetActive(true);
        return car.GetComponent<VehicleFuelController>();
    }

    private static int Handlers(VehicleFuelController fuel)
    {
        // Counts the subscribers of the private LowFuelStateChanged delegate through reflection.
        return ((Delegate)EngineHost.Get(fuel, "LowFuelStateChanged")).GetInvocationList().Length;
    }

    [Fact]
    public void TheScreenEquipsOwnedPartsOnceSavesTheSlotsAndGoesBackToTheGarage()
    {
        // Buggy owns the fume boost at level 2 and the carbon spoiler at level 1. Other parts have
        // no saved level, so they load at 0.
        SecurePlayerPrefs.SetInt("Buggy:FumeBoost:level", 2);
        SecurePlayerPrefs.SetInt("Buggy:CarbonSpoiler:level", 1);
        Tuning(Buggy);
        Transition();
        TuningScreen screen = Screen();

        // Twelve slots, one for each settings entry.
        Assert.Equal(12, ((Transform)EngineHost.Get(screen, "availableRoot")).childCount);
        Assert.All(Enumerable.Range(0, 3), i => Assert.True(Equipped(screen, i).isEmpty));
        TuningSlotUI fume = Part(screen, TuningPartType.FumeBoost);
        // The first tap only selects the part, showing its equip prompt.
        Tap(fume);
        Assert.True(fume.EquipText.activeSelf);
        Assert.True(Equipped(screen, 0).isEmpty);

        // The second tap equips it into the first free slot, index 0.
        Tap(fume);
        Assert.Equal(TuningPartType.FumeBoost, Equipped(screen, 0).Type);
        Assert.False(Equipped(screen, 0).isEmpty);
        // A third tap adds no duplicate. Slot 1 stays empty and slot 0 plays its Pressed state
        // instead.
        Tap(fume);
        Assert.True(Equipped(screen, 1).isEmpty);
        Assert.Equal("Pressed", Equipped(screen, 0).GetComponent<Animator>().currentState);

        TuningSlotUI lace = Part(screen, TuningPartType.LaceAccelerator);
        // The lace accelerator has no saved level, so it shows the inactive mask and never offers
        // to equip.
        Tap(lace, 2);
        Assert.True(lace.inactiveMask.activeSelf);
        Assert.False(lace.EquipText.activeSelf);
        Assert.True(Equipped(screen, 1).isEmpty);

        Tap(Part(screen, TuningPartType.CarbonSpoiler), 2);
        // An equipped slot also takes two taps: the first shows the unequip prompt and the second
        // clears it. The spoiler keeps index 1 and does not shift into 0.
        Tap(Equipped(screen, 0));
        Assert.True(Equipped(screen, 0).UpequipText.activeSelf);
        Tap(Equipped(screen, 0));
        Assert.True(Equipped(screen, 0).isEmpty);
        Assert.Equal(TuningPartType.CarbonSpoiler, Equipped(screen, 1).Type);

        // Rebuilding after Restart shows the saved slot layout. The level text "1" is the
        // spoiler's seeded level.
        Restart();
        Tuning(Buggy);
        Transition();
        screen = Screen();
        Assert.True(Equipped(screen, 0).isEmpty);
        Assert.Equal(TuningPartType.CarbonSpoiler, Equipped(screen, 1).Type);
        Assert.Equal("1", ((TMP_Text)EngineHost.Get(Equipped(screen, 1), "levelText")).text);

        // Frames are stepped before the back press and again afterwards, so the Garage scene has
        // time to load.
        EngineHost.Step(30);
        screen.OnBackButtonPressed();
        EngineHost.Step(20);
        Assert.Equal("Garage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AnEquippedFumeBoostMultipliesTheBoostWhileFuelIsLowUntilTheRunEnds()
    {
        TuningPartsController tuning = Tuning(Yugo);
        tuning.OnVehicleChanged();
        // The part is equipped before any vehicle exists. The vehicle created next picks it up.
        tuning.Equip(0, TuningPartType.FumeBoost);
        VehicleFuelController fuel = Vehicle(Yugo);
        VehicleController car = fuel.GetComponent<VehicleController>();
        EngineHost.Step();
        // Before the run starts, only one handler is attached.
        Assert.Equal(1, Handlers(fuel));

        car.hasGameStarted = true; // the first gas press
        EngineHost.Step();
        // A second handler appears once the run has started, which is the fume boost hooking into
        // the low-fuel change.
        Assert.Equal(2, Handlers(fuel));
        // The tank lasts 10 s, and 460 frames pass its low point. The bonus is 1.5, the first
        // settings value, because Yugo's parts load at level 1 as the next test shows.
        EngineHost.Step(460);
        Assert.True(fuel.isLowFuel);
        Assert.Equal(1.5f, car.bonusBoost);

        // Refuelling clears the low state, and the bonus drops back to 1.
        fuel.FuelCollected();
        EngineHost.Step();
        Assert.False(fuel.isLowFuel);
        Assert.Equal(1f, car.bonusBoost);

        // After the level restarts, the old vehicle is back to one handler, so the boost has
        // unhooked. The new vehicle also has one, because its run has not begun.
        GameStateManager.Instance.RestartLevel();
        EngineHost.Step(2);
        VehicleFuelController next = Vehicle(Yugo);
        EngineHost.Step();
        Assert.Equal(1, Handlers(fuel));
        Assert.Equal(1, Handlers(next));
    }

    [Fact]
    public void PartsLoadTheirSavedLevelAndPiecesAndUpgradeSpendsPiecesAndCoins()
    {
        // Worked case: level 1 with 5 pieces and 150 coins. Upgrading to level 2 spends 3 pieces
        // and 100 coins, leaving 2 pieces and 50 coins, and the boost becomes 2f.
        SecurePlayerPrefs.SetInt("Buggy:FumeBoost:level", 1);
        SecurePlayerPrefs.SetInt("Buggy:FumeBoost:pieces", 5);
        TuningPartsController tuning = Tuning(Buggy);
        CoinCounter wallet = Wallet(150);
        tuning.OnVehicleChanged();

        // Load reads the saved levels for any vehicle name: Yugo's parts load at 1 and Jeep's at 0
        // here.
        Assert.All(tuning.Load("Yugo"), p => Assert.Equal(1, p.Level));
        Assert.All(tuning.Load("Jeep"), p => Assert.Equal(0, p.Level));
        TuningPart fume = tuning.GetAvailableParts.First(p => p.Type == TuningPartType.FumeBoost);
        Assert.Equal(5, fume.Pieces);
        Assert.Equal(1.5f, fume.Values[0].Value);
        Assert.Equal(0, tuning.GetAvailableParts.First(p => p.Type == TuningPartType.RearAdjust).Level);

        tuning.Upgrade(fume);
        Assert.Equal(2, fume.Level);
        Assert.Equal(2, fume.Pieces);
        Assert.Equal(2f, fume.Values[0].Value);
        Assert.Equal(50, wallet.coins);
        Assert.Equal(50, GamePreferences.Instance.GetCoins());

        // After a restart and rebuild, the upgraded level and the remaining pieces are read back
        // from the preferences.
        Restart();
        tuning = Tuning(Buggy);
        tuning.OnVehicleChanged();
        fume = tuning.GetAvailableParts.First(p => p.Type == TuningPartType.FumeBoost);
        Assert.Equal((2, 2), (fume.Level, fume.Pieces));
    }

    /// <summary>
    /// Level 1 needs 3 pieces and 100 coins, so 2 pieces or 99 coins are each one short. Level 3 is
    /// the last of the three settings.
    /// </summary>
    [Theory]
    [InlineData(1, 2, 100)] // pieces short
    [InlineData(1, 3, 99)] // coins short
    [InlineData(3, 9, 500)] // at the top level
    public void UpgradeIsRefusedWithoutSpendingAnything(int level, int pieces, int coins)
    {
        SecurePlayerPrefs.SetInt("Buggy:RacingShocks:level", level);
        SecurePlayerPrefs.SetInt("Buggy:RacingShocks:pieces", pieces);
        TuningPartsController tuning = Tuning(Buggy);
        CoinCounter wallet = Wallet(coins);
        tuning.OnVehicleChanged();
        TuningPart part = tuning.GetAvailableParts.First(p => p.Type == TuningPartType.RacingShocks);

        tuning.Upgrade(part);

        Assert.Equal(level, part.Level);
        Assert.Equal(pieces, part.Pieces);
        Assert.Equal(coins, wallet.coins);
        // The value still matches the unchanged level, read at index level - 1.
        Assert.Equal(new[] { 1.5f, 2f, 2.5f }[level - 1], part.Values[0].Value);
        // GetNext returns a value in every case here, level 3 included.
        Assert.NotNull(tuning.GetNext(part));
    }

    [Fact]
    public void EquippedSlotsBelongToTheirVehicle()
    {
        TuningPartsController tuning = Tuning(Yugo);
        tuning.OnVehicleChanged();
        // Slot 2 is filled for Yugo only.
        tuning.Equip(2, TuningPartType.FumeBoost);

        GamePreferences.Instance.SetSelectedVehicleIndex((int)Buggy);
        // Changing the index alone is not enough. OnVehicleChanged reloads Buggy's slots, and all
        // of them are empty.
        tuning.OnVehicleChanged();
        Assert.All(tuning.GetEquipedParts, Assert.Null);

        VehicleFuelController fuel = Vehicle(Buggy);
        fuel.GetComponent<VehicleController>().hasGameStarted = true;
        EngineHost.Step(460);
        Assert.True(fuel.isLowFuel);
        // Buggy has nothing equipped, so low fuel leaves the bonus at 1.
        Assert.Equal(1f, fuel.GetComponent<VehicleController>().bonusBoost);

        GamePreferences.Instance.SetSelectedVehicleIndex((int)Yugo);
        // Switching back brings Yugo's slot 2 entry back.
        tuning.OnVehicleChanged();
        Assert.Equal(TuningPartType.FumeBoost, tuning.GetEquipedParts[2].Type);
    }
}

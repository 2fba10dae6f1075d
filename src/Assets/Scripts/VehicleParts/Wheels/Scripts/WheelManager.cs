/*
 * Builds the wheel selection list for the vehicle on the customization spot and applies the
 * player's choice. It reads the vehicle's VehicleWheels and marks each wheel setting unlocked if
 * saved preferences say so or its rarity is DEFAULT. It then spawns one Wheel item per setting,
 * unlocked ones first. Selecting an item equips its sprite on the vehicle at once, but the chosen
 * ID is saved only when CommitChangesOnExit is called.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WheelManager : MonoBehaviour {
    public Wheel selectedWheel;
    public GameObject wheelPrefab;
    public CustomizationVehicleSpot vehicleSpot;
    [HideInInspector]
    public VehicleWheels vehicleWheels;

    public Sprite defaultBack, commonBack, rareBack, achivementsBack, legendaryBack, premiumBack;

    private void Start() {
        GamePreferences.Instance.SetVehicleWheelUnlocked("jeep", "rare");
        Initialize();
    }

    /// <summary>
    /// Must run after vehicleSpot.vehicle is set, since both the wheel list and the saved IDs come
    /// from that object.
    /// </summary>
    public void Initialize() {
        //get all needed data to start initializing stuff
        vehicleWheels = vehicleSpot.vehicle.GetComponent<VehicleWheels>();

        PopulateWheelList();
    }

    private void PopulateWheelList() {
        // Keyed by setting, so a setting listed twice in vehicleWheels.wheels makes Add throw.
        Dictionary<VehicleWheelSetting, bool> wheelUnlockedPairs = new Dictionary<VehicleWheelSetting, bool>();
        //populate the wheelUnlockedPairs
        foreach (var wheel in vehicleWheels.wheels) {
            wheelUnlockedPairs.Add(wheel, GamePreferences.Instance.IsVehicleWheelUnlocked(vehicleSpot.vehicle.GetComponent<VehicleUpgradeManager>().nonChangeableID, wheel._UniqueID) || wheel._Rarity == ItemRarity.DEFAULT);
        }

        var unlockSort = wheelUnlockedPairs.OrderByDescending((item) => {
            return item.Value;
        });

        // The later orderby replaces the descending sort. LINQ ordering is stable, so wheels of
        // equal rarity keep their order from vehicleWheels.wheels.
        var unlockedWheels = from item in unlockSort
                             where item.Value.Equals(true)
                             orderby ((int)item.Key._Rarity) ascending
                             select item;

        var lockedWheels = from item in unlockSort
                           where item.Value.Equals(false)
                           orderby ((int)item.Key._Rarity) ascending
                           select item;

        var finalList = unlockedWheels.Concat(lockedWheels).ToDictionary(item => item.Key, item => item.Value);
        // Items are created under this transform by walking finalList by index, one per wheel
        // setting.
        for (int i = 0; i < finalList.Count(); i++) {
            var wheelSetting = finalList.ElementAt(i).Key;
            CreateWheelItem(wheelSetting);
        }
    }

    private void CreateWheelItem(VehicleWheelSetting wheelSetting) {
        var wheel = Instantiate(wheelPrefab, transform).GetComponent<Wheel>();
        wheel.Initialize(this, wheelSetting, GetRarityBack(wheelSetting));
    }

    /// <summary>
    /// Rarities not listed fall back to the default background.
    /// </summary>
    private Sprite GetRarityBack(VehicleWheelSetting wheelSetting) {
        switch (wheelSetting._Rarity) {
            case ItemRarity.DEFAULT:
                return defaultBack;
            case ItemRarity.COMMON:
                return commonBack;
            case ItemRarity.RARE:
                return rareBack;
            case ItemRarity.ACHIEVEMENTS:
                return achivementsBack;
            case ItemRarity.LEGENDARY:
                return legendaryBack;
            case ItemRarity.PREMIUM:
                return premiumBack;
            default:
                return defaultBack;
        }
    }

    public void OnWheelSelected(Wheel wheel) {
        // Only one item stays selected: the previous one is told to deselect before the new one is
        // stored.
        if (selectedWheel != null) {
            selectedWheel.OnDeselected();
        }

        selectedWheel = wheel;
        vehicleWheels.EquipWheel(wheel.wheelSetting._Sprite);
    }

    public void CommitChangesOnExit() {
        // With no selection made, nothing is saved and the stored wheel stays as it was.
        if (selectedWheel != null) {
            GamePreferences.Instance.SetSelectedVehicleWheel(vehicleSpot.vehicle.GetComponent<VehicleUpgradeManager>().nonChangeableID, selectedWheel.wheelSetting._UniqueID);
        }
    }

}

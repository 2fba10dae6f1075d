/*
 * Builds the paint job list for the vehicle in the customization spot, with unlocked jobs first
 * and locked ones after, each group ordered by rarity. Each created tile calls back when selected;
 * the manager then deselects the old tile and equips the new sprites on the vehicle. The choice is
 * written to preferences only when CommitChangesOnExit is called.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PaintJobManager : MonoBehaviour
{
    public PaintJob selectedPaintJob;
    public PaintJob paintJobPrefab;
    public CustomizationVehicleSpot vehicleSpot;
    [HideInInspector]
    public VehiclePaintJobs vehiclePaints;
    public Sprite defaultBack;
    public Sprite commonBack;
    public Sprite rareBack;
    public Sprite achievementsBack;
    public Sprite legendaryBack;
    public Sprite premiumBack;

    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        // Initialize instantiates one tile per paint job, so each call adds another set of tiles
        // under this transform.
        vehiclePaints = vehicleSpot.vehicle.GetComponent<VehiclePaintJobs>();
        PopulatePaintJobLists();
    }

    private void PopulatePaintJobLists()
    {
        // Maps each paint job setting to whether the player can use it. Dictionary.Add throws if
        // the same setting object appears twice in the list.
        Dictionary<VehiclePaintJobSetting, bool> paintJobDict = new Dictionary<VehiclePaintJobSetting, bool>();

        // Create paint job list
        foreach (VehiclePaintJobSetting paintJob in vehiclePaints.paintJobs)
        {
            print("Is paint job " + vehicleSpot.vehicle.GetComponent<VehicleUpgradeManager>().nonChangeableID + " " + paintJob._UniqueID + " unlocked? " + GamePreferences.Instance.IsVehiclePaintJobUnlocked(
                vehicleSpot.vehicle.GetComponent<VehicleUpgradeManager>().nonChangeableID, paintJob._UniqueID));
            // True when stored as unlocked or when the rarity is DEFAULT, matching the rule in
            // PaintJob.Initialize.
            paintJobDict.Add(
                paintJob,
                GamePreferences.Instance.IsVehiclePaintJobUnlocked(vehicleSpot.vehicle.GetComponent<VehicleUpgradeManager>().nonChangeableID, paintJob._UniqueID) ||
                paintJob._Rarity == ItemRarity.DEFAULT); // ex: (key,true/false)
        }

        // Sort by getting first ones which value is true
        var unlocked = paintJobDict.OrderByDescending(item => item.Value);
        // Sort by taking ones which are unlocked
        var unlocksList = unlocked.Where(item => item.Value.Equals(true));
        // Sort the unlocks by rarity
        var unlocksListOrdered = unlocksList.OrderBy(item => (int)item.Key._Rarity);
        // Sort by taking ones that are locked
        var locksList = unlocked.Where(item => item.Value.Equals(false));
        // Sort the locks by rarity
        var locksListOrdered = locksList.OrderBy(item => (int)item.Key._Rarity);

        // Add them together, so the dictionary always loads the unlocked paint jobs first and locked second
        Dictionary<VehiclePaintJobSetting, bool> groupedList = unlocksListOrdered.Concat(locksListOrdered).ToDictionary(item => item.Key, item => item.Value);

        // Create paint jobs for each item on this list
        for (int i = 0; i < groupedList.Count(); i++)
        {
            // Tiles are created in the dictionary's enumeration order, which sets their order
            // under this transform.
            VehiclePaintJobSetting anElement = groupedList.ElementAt(i).Key;
            CreatePaintJob(anElement);
        }
    }

    private void CreatePaintJob(VehiclePaintJobSetting paint)
    {
        PaintJob paintJob = Instantiate<PaintJob>(paintJobPrefab, transform).GetComponent<PaintJob>();
        paintJob.Initialize(this, paint, GetRarityBack(paint));
    }

    /// <summary>
    /// Any rarity not listed here falls back to the default background.
    /// </summary>
    private Sprite GetRarityBack(VehiclePaintJobSetting paint)
    {
        switch (paint._Rarity)
        {
            case ItemRarity.DEFAULT:
                return defaultBack;
            case ItemRarity.COMMON:
                return commonBack;
            case ItemRarity.RARE:
                return rareBack;
            case ItemRarity.ACHIEVEMENTS:
                return achievementsBack;
            case ItemRarity.LEGENDARY:
                return legendaryBack;
            case ItemRarity.PREMIUM:
                return premiumBack;
            default:
                return defaultBack;
        }
    }

    /// <summary>
    /// The old tile is deselected before the new one is stored, so only one tile shows as selected.
    /// </summary>
    public void OnPaintJobSelected(PaintJob paintJob)
    {

        if (selectedPaintJob != null)
        {
            selectedPaintJob.OnDeselected();
        }
        this.selectedPaintJob = paintJob;
        vehiclePaints.EquipPaintJob(paintJob.paintJob._Sprites);
    }

    /// <summary>
    /// With nothing selected, the stored choice for this vehicle is left unchanged.
    /// </summary>
    public void CommitChangesOnExit()
    {
        // Save selected paint job
        if (selectedPaintJob != null)
        {
            GamePreferences.Instance.SetSelectedVehiclePaintJob(vehicleSpot.vehicle.GetComponent<VehicleUpgradeManager>().nonChangeableID, selectedPaintJob.paintJob._UniqueID);
        }
    }
}

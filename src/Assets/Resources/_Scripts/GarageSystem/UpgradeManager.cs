/*
 * Shows the selected vehicle's garage panel and keeps it current. Awake hooks the camera's
 * vehicle-changed event, and Start refreshes once, a frame later. Each refresh shows or hides the
 * unlock-distance panel, then rebuilds the name, the level and all eight cards from the vehicle
 * that VehicleManager reports as selected. UpdateUpgradeCards is public, so a purchase can refresh
 * the cards without touching the lock panel.
 */
using System.Collections;
using UnityEngine;

// The garage panel of the selected vehicle: its name and level, its lock and its eight upgrade cards.
public class UpgradeManager : MonoBehaviour
{
    public UpgradeDialogue upgradeDialogue;
    public GarageVehicleCamera vehicleCamera;
    public GarageVehicleName vehicleName;
    public VehicleUnlockDistance unlockDistance;

    public TurboUpgradeCard turboCard;
    public BalanceUpgradeCard balanceCard;
    public AwdUpgradeCard awdCard;
    public GearboxUpgradeCard gearboxCard;
    public FuelUpgradeCard fuelCard;
    public TireUpgradeCard tireCard;
    public RollcageUpgradeCard rollcageCard;
    public SuspensionUpgradeCard suspensionCard;

    private void Awake()
    {
        vehicleCamera.VehicleChanged += OnVehicleChanged;
    }

    private IEnumerator Start()
    {
        // The camera picks the saved vehicle and the spots raise their fences in their own Start.
        yield return null;
        OnVehicleChanged();
    }

    public void OnVehicleChanged()
    {
        VehicleUpgradeManager vehicle = VehicleManager.instance.GetSelectedVehicleUpgradeManager();

        // A locked vehicle shows its unlock requirement, a distance to reach in the given level;
        // an unlocked vehicle hides the panel.
        if (VehicleManager.instance.IsVehicleLocked())
        {
            unlockDistance.UpdateDistance(vehicle.unlockDistance, vehicle.unlockLevel);
            unlockDistance.Reveal();
        }
        else
        {
            unlockDistance.Hide();
        }

        UpdateUpgradeCards();
    }

    public void UpdateUpgradeCards()
    {
        VehicleUpgradeManager vehicle = VehicleManager.instance.GetSelectedVehicleUpgradeManager();

        // The displayed level is the sum of these seven saved levels. For example, turbo 2, awd 1,
        // gearbox 3 and suspension 1, with the rest at 0, give 7.
        int level = vehicle.turboUpgradeLevel + vehicle.balanceUpgradeLevel + vehicle.awdUpgradeLevel + vehicle.gearboxUpgradeLevel
            + vehicle.fuelUpgradeLevel + vehicle.tireUpgradeLevel + vehicle.suspensionUpgradeLevel;
        // While the vehicle is locked, -1 goes to the name panel in place of the level.
        vehicleName.UpdateNameAndLevel(vehicle.nonChangeableID, VehicleManager.instance.IsVehicleLocked() ? -1 : level);

        // Each card gets its current level and the price read from upgradePrices at that level,
        // which is the cost of its next step.
        turboCard.Initialize(this, vehicle.turboUpgradeLevel, vehicle.GetUpgradePrice(vehicle.turboUpgradeLevel));
        balanceCard.Initialize(this, vehicle.balanceUpgradeLevel, vehicle.GetUpgradePrice(vehicle.balanceUpgradeLevel));
        awdCard.Initialize(this, vehicle.awdUpgradeLevel, vehicle.GetUpgradePrice(vehicle.awdUpgradeLevel));
        gearboxCard.Initialize(this, vehicle.gearboxUpgradeLevel, vehicle.GetUpgradePrice(vehicle.gearboxUpgradeLevel));
        fuelCard.Initialize(this, vehicle.fuelUpgradeLevel, vehicle.GetUpgradePrice(vehicle.fuelUpgradeLevel));
        tireCard.Initialize(this, vehicle.tireUpgradeLevel, vehicle.GetUpgradePrice(vehicle.tireUpgradeLevel));
        rollcageCard.Initialize(this, vehicle.awdUpgradeLevel, vehicle.GetUpgradePrice(vehicle.awdUpgradeLevel));
        suspensionCard.Initialize(this, vehicle.suspensionUpgradeLevel, vehicle.GetUpgradePrice(vehicle.suspensionUpgradeLevel));
    }
}

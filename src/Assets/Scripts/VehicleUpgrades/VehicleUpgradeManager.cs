/*
 * Turns a vehicle's saved upgrade levels into physics settings. Awake reads the seven levels from
 * GamePreferences under nonChangeableID and uses them to index the per-level tables. From these it
 * sets the controller's torque, power ramp, motor speed, front power share, tire grip and centre
 * of mass, plus the fuel capacity, and then initializes the controller. The Upgraded methods each
 * raise one level and save it. Only Awake applies levels, so new values reach the physics the next
 * time the vehicle is created.
 */
using System;
using UnityEngine;

// The vehicle's upgrades: the levels saved for it, the values each level gives, and those values applied
// to the vehicle when it is created.
public class VehicleUpgradeManager : MonoBehaviour
{
    // In the order of the garage spots. Yugo is the police car.
    public enum Vehicle { Jeep, BTR, Scooter, Buggy, Quad, Yugo }

    [Serializable]
    public class EngineUpgrade
    {
        [Tooltip("Maximum engine torque.")]
        public float torque;
        [Tooltip("Seconds the engine takes to reach full power.")]
        public float turboLag;
    }

    [Serializable]
    public class GearboxUpgrade
    {
        [Tooltip("Motor speed of the driven wheels.")]
        public float speed;
    }

    [Serializable]
    public class TireUpgrade
    {
        [Tooltip("Tire grip at full power and when braking.")]
        public float friction;
        [Tooltip("Tire grip with no power.")]
        public float minFriction;
    }

    [Serializable]
    public class SuspensionUpgrade
    {
        public float damping;
        public Vector2 centerOfMass;
    }

    [Serializable]
    public class AwdUpgrade
    {
        [Tooltip("Share of the engine power delivered to the front wheels.")]
        public float balance;
    }

    [Serializable]
    public class FuelUpgrade
    {
        [Tooltip("Seconds a full tank lasts.")]
        public float duration;
    }

    public Vehicle vehicle;
    [Tooltip("Stable lower-case ID used in save keys and localization keys.")]
    public string nonChangeableID;
    public AdventureLevel.Levels unlockLevel;
    [Tooltip("Distance to drive in the unlock level to unlock the vehicle. -1 means in development.")]
    public int unlockDistance;

    [HideInInspector]
    public VehicleController controller;

    /// <summary>
    /// This array needs an entry for every level a card can show, because GetUpgradePrice indexes
    /// it without a check.
    /// </summary>
    [Tooltip("Price of the next upgrade, by current level (0..25).")]
    public int[] upgradePrices;
    /// <summary>
    /// Each table needs more entries than the highest saved level used to index it; otherwise
    /// ApplyUpgrades throws an IndexOutOfRangeException.
    /// </summary>
    [Tooltip("Indexed by the turbo level.")]
    public EngineUpgrade[] engineUpgrades;
    public GearboxUpgrade[] gearboxUpgrades;
    public TireUpgrade[] tireUpgrades;
    [Tooltip("Indexed by the suspension level, or by the balance level for the vehicles with a balance upgrade.")]
    public SuspensionUpgrade[] suspensionUpgrades;
    public AwdUpgrade[] awdUpgrades;
    public FuelUpgrade[] fuelUpgrades;

    /// <summary>
    /// These are set in Awake from the save data and raised by the Upgraded methods.
    /// </summary>
    [HideInInspector]
    public int turboUpgradeLevel, balanceUpgradeLevel, awdUpgradeLevel, gearboxUpgradeLevel, fuelUpgradeLevel, tireUpgradeLevel, suspensionUpgradeLevel;

    private void Awake()
    {
        // The VehicleController on the same object must exist before ApplyUpgrades, which writes
        // into it.
        controller = GetComponent<VehicleController>();

        turboUpgradeLevel = GamePreferences.Instance.GetTurboUpgrade(nonChangeableID);
        balanceUpgradeLevel = GamePreferences.Instance.GetBalanceUpgrade(nonChangeableID);
        awdUpgradeLevel = GamePreferences.Instance.GetAwdUpgrade(nonChangeableID);
        gearboxUpgradeLevel = GamePreferences.Instance.GetGearboxUpgrade(nonChangeableID);
        fuelUpgradeLevel = GamePreferences.Instance.GetFuelUpgrade(nonChangeableID);
        tireUpgradeLevel = GamePreferences.Instance.GetTireUpgrade(nonChangeableID);
        suspensionUpgradeLevel = GamePreferences.Instance.GetSuspensionUpgrade(nonChangeableID);

        ApplyUpgrades();
    }

    private void ApplyUpgrades()
    {
        // One turbo level sets both the torque and the time the torque delivery takes to ramp up.
        controller.forwardTorqueMax = engineUpgrades[turboUpgradeLevel].torque;
        controller.torqueDelivery.duration = engineUpgrades[turboUpgradeLevel].turboLag;
        controller.forwardSpeed = gearboxUpgrades[gearboxUpgradeLevel].speed;
        controller.FwdPower = awdUpgrades[awdUpgradeLevel].balance;

        // A new material gives this vehicle its own instance before the grip fields are set.
        controller.wheelMaterial = new PhysicsMaterial2D();
        controller.tireGrip = tireUpgrades[tireUpgradeLevel].friction;
        controller.minTireGrip = tireUpgrades[tireUpgradeLevel].minFriction;

        // The quad and the scooter are balanced by their balance upgrade (BalanceUpgradeCard), the others by the suspension.
        bool hasBalanceUpgrade = vehicle == Vehicle.Quad || vehicle == Vehicle.Scooter;
        // For example, a quad with balance level 2 and suspension level 4 takes
        // suspensionUpgrades[2], while a jeep with the same levels takes suspensionUpgrades[4].
        // Only centerOfMass is read here.
        controller.centerOfMassPosition = suspensionUpgrades[hasBalanceUpgrade ? balanceUpgradeLevel : suspensionUpgradeLevel].centerOfMass;

        GetComponent<VehicleFuelController>().fuelCapacity = fuelUpgrades[fuelUpgradeLevel].duration;

        // This runs last, so the controller starts from the values set above.
        controller.Initialize();
    }

    // Top speed in m/s: the wheels' motor speed (degrees per second) over the rear wheel's radius.
    public float GetMaxVehicleSpeed()
    {
        CircleCollider2D wheel = controller.rearWheelJoints[0].connectedBody.GetComponent<CircleCollider2D>();
        // For example, 720 degrees per second is about 12.57 rad/s; with a radius of 0.5 and an x
        // scale of 1, that gives about 6.28 m/s. Only the first rear wheel is measured.
        return controller.forwardSpeed * Mathf.Deg2Rad * wheel.radius * wheel.transform.lossyScale.x;
    }

    public int GetUpgradePrice(int level)
    {
        return upgradePrices[level];
    }

    public void TurboUpgraded()
    {
        // There is no upper bound here. The caller must stop at the last table entry, since the
        // raised level is saved and used as an index on the next Awake.
        turboUpgradeLevel++;
        GamePreferences.Instance.SetTurboUpgrade(nonChangeableID, turboUpgradeLevel);
    }

    public void BalanceUpgraded()
    {
        balanceUpgradeLevel++;
        GamePreferences.Instance.SetBalanceUpgrade(nonChangeableID, balanceUpgradeLevel);
    }

    public void AwdUpgraded()
    {
        awdUpgradeLevel++;
        GamePreferences.Instance.SetAwdUpgrade(nonChangeableID, awdUpgradeLevel);
    }

    public void GearboxUpgraded()
    {
        gearboxUpgradeLevel++;
        GamePreferences.Instance.SetGearboxUpgrade(nonChangeableID, gearboxUpgradeLevel);
    }

    public void FuelUpgraded()
    {
        fuelUpgradeLevel++;
        GamePreferences.Instance.SetFuelUpgrade(nonChangeableID, fuelUpgradeLevel);
    }

    public void TireUpgraded()
    {
        tireUpgradeLevel++;
        GamePreferences.Instance.SetTireUpgrade(nonChangeableID, tireUpgradeLevel);
    }

    public void SuspensionUpgraded()
    {
        suspensionUpgradeLevel++;
        GamePreferences.Instance.SetSuspensionUpgrade(nonChangeableID, suspensionUpgradeLevel);
    }
}

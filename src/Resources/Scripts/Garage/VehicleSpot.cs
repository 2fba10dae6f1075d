/*
 * Holds one garage vehicle parked and shows a fence over it while it is locked. A vehicle counts
 * as unlocked once the driving experience in its unlock level reaches its unlock distance, or once
 * it has been bought.
 */
using UnityEngine;

public class VehicleSpot : MonoBehaviour
{
    public GameObject fence;
    public GameObject vehicle;
    public GameObject vehiclePrefab;

    private void Awake()
    {
        // Making the body and all child rigidbodies kinematic keeps the vehicle still until
        // EnableVehicle turns them dynamic again.
        DisableVehicle();
    }

    private void Start()
    {
        bool hasMetDistance = GamePreferences.Instance.GetDrivingExperienceForLevel(vehicle.GetComponent<VehicleUpgradeManager>()
            .unlockLevel.ToString()) >= vehicle.GetComponent<VehicleUpgradeManager>()
            .unlockDistance || GamePreferences.Instance.IsVehiclePurchased(vehicle.GetComponent<VehicleUpgradeManager>().nonChangeableID);

        // An unlock distance of -1 keeps the fence up even for a bought vehicle.
        if (vehicle.GetComponent<VehicleUpgradeManager>().unlockDistance == -1)
            hasMetDistance = false;

        if (hasMetDistance)
        {
            fence.SetActive(false);
        }
        else
        {
            fence.SetActive(true);
        }
    }

    public void EnableVehicle()
    {
        vehicle.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        Rigidbody2D[] bodies = vehicle.GetComponentsInChildren<Rigidbody2D>();
        foreach(Rigidbody2D body in bodies)
        {
            body.bodyType = RigidbodyType2D.Dynamic;
        }
    }

    public void DisableVehicle()
    {
        vehicle.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Rigidbody2D[] bodies = vehicle.GetComponentsInChildren<Rigidbody2D>();
        foreach (Rigidbody2D body in bodies)
        {
            body.bodyType = RigidbodyType2D.Kinematic;
        }
    }
}

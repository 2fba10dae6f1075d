/*
 * Registers a static instance and builds the garage's vehicle list from its direct children. It
 * answers which vehicle is selected and whether that vehicle's fence is up.
 */
using UnityEngine;

public class VehicleManager : MonoBehaviour
{
    public GarageVehicleCamera vehicleCamera;

    public static VehicleManager instance;

    public VehicleSpot[] vehicleSpots;

    public void Awake()
    {
        if(instance != null)
        {
            Destroy(instance);
        }

        // The most recently awakened manager becomes the instance.
        instance = this;

        vehicleCamera.vehiclePositions = new Transform[transform.childCount];
        vehicleSpots = new VehicleSpot[transform.childCount];
        // Each child must carry a VehicleSpot, and index i in vehicleSpots matches index i in
        // vehiclePositions, so the camera's currentVehicleIndex selects both.
        for(int i = 0; i < transform.childCount; i++)
        {
            vehicleSpots[i] = transform.GetChild(i).GetComponent<VehicleSpot>();
            vehicleCamera.vehiclePositions[i] = vehicleSpots[i].vehicle.transform;
        }
    }

    public VehicleUpgradeManager GetSelectedVehicleUpgradeManager()
    {
        return vehicleCamera.vehiclePositions[vehicleCamera.currentVehicleIndex].GetComponent<VehicleUpgradeManager>();
    }

    public void OnVehiclePurchased()
    {
        vehicleSpots[vehicleCamera.currentVehicleIndex].fence.SetActive(false);
    }

    public bool IsVehicleLocked()
    {
        // A vehicle counts as locked while its fence object is active.
        return vehicleSpots[vehicleCamera.currentVehicleIndex].fence.activeSelf == true;
    }
}

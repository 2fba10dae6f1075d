/*
 * Holds paint-job and wheel arrays; the first instance to run Awake becomes the static shared
 * instance.
 */
using UnityEngine;

public class VehicleCustomizations : MonoBehaviour
{
    public VehiclePaintJobs[] vehiclePaintJobs;
    public VehicleWheels[] vehicleWheels;

    public static VehicleCustomizations instance;
    
    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
    }
}

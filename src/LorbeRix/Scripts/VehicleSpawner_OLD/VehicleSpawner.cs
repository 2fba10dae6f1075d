using UnityEngine;

public class VehicleSpawner : MonoBehaviour
{
    [Tooltip("Select the vehicle prefab that you want to spawn for testing if launching this scene.")]
    public GameObject testingVehiclePrefab;
    [Tooltip("The dirt particle system of the level used for vehicles")]
    public GameObject particleSystemPrefab;

    public QuickTerrain2D.QuickTerrain terrain;

    private void Start()
    {
        //try to see if the scene was launched accidently without the menu
        GameObject tempVeh = GameObject.FindGameObjectWithTag("Vehicle");
        if ((tempVeh != null) )        
        {
            terrain.agent = tempVeh.transform;
            MonoSingleton<CameraFollower>.Instance.VehicleVCam.Follow = tempVeh.transform;
            MonoSingleton<CameraFollower>.Instance.PlayerVCam.Follow = tempVeh.GetComponentInChildren<PlayerController>().playerHead.transform;

            SetVehicleDirtParticleSystem(tempVeh);
            return;
        }

        GameObject vehicle = null;

        if(GarageVehicleCamera.selectedVehiclePrefab != null)
        {
            //spawn the selected vehicle
            vehicle = Instantiate(GarageVehicleCamera.selectedVehiclePrefab, transform.position, Quaternion.identity);
            vehicle.name = GarageVehicleCamera.selectedVehiclePrefab.name;
        }
        else
        {
            vehicle = Instantiate(testingVehiclePrefab, transform.position, Quaternion.identity);
            vehicle.name = testingVehiclePrefab.name;
        }

        SetVehicleDirtParticleSystem(vehicle);

        //put the camera onto the vehicle
        terrain.agent = vehicle.transform;
        MonoSingleton<CameraFollower>.Instance.VehicleVCam.Follow = vehicle.transform;
        MonoSingleton<CameraFollower>.Instance.PlayerVCam.Follow = vehicle.GetComponentInChildren<PlayerController>().playerHead.transform;
    }

    private void SetVehicleDirtParticleSystem(GameObject vehicle)
    {
        if (particleSystemPrefab == null)
            return;
        WheelDirtEmitter[] dirts = vehicle.GetComponentsInChildren<WheelDirtEmitter>();
        foreach (WheelDirtEmitter dirt in dirts)
        {
            dirt.Initialize(particleSystemPrefab);
        }
    }
}

/*
 * Puts one vehicle into the level and points the terrain and both virtual cameras at it. A
 * Vehicle-tagged object already in the scene is used as it is. Otherwise the vehicle chosen in the
 * garage is spawned, or the testing prefab when nothing was chosen. Any vehicle used must have a
 * PlayerController child with a head.
 */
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
        GameObject sceneVehicle = GameObject.FindGameObjectWithTag("Vehicle");
        // A vehicle placed in the scene counts as the one to use, so no vehicle is spawned.
        if (sceneVehicle != null)
        {
            terrain.agent = sceneVehicle.transform;
            MonoSingleton<CameraFollower>.Instance.VehicleVCam.Follow = sceneVehicle.transform;
            MonoSingleton<CameraFollower>.Instance.PlayerVCam.Follow = sceneVehicle.GetComponentInChildren<PlayerController>().playerHead.transform;

            SetVehicleDirtParticleSystem(sceneVehicle);
            return;
        }

        GameObject vehicle = null;

        // The selection is read from a static field, so it carries over from the garage scene.
        if(GarageVehicleCamera.selectedVehiclePrefab != null)
        {
            //spawn the selected vehicle
            vehicle = Instantiate(GarageVehicleCamera.selectedVehiclePrefab, transform.position, Quaternion.identity);
            // Instantiate appends "(Clone)" to the name, so the name is reset to the prefab's
            // name.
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
        // Without a prefab, the wheel emitters are left uninitialized.
        if (particleSystemPrefab == null)
            return;
        WheelDirtEmitter[] dirts = vehicle.GetComponentsInChildren<WheelDirtEmitter>();
        foreach (WheelDirtEmitter dirt in dirts)
        {
            dirt.Initialize(particleSystemPrefab);
        }
    }
}

using UnityEngine;

// Holds the vehicle shown on the Customizations screen: the one selected in the garage.
public class CustomizationVehicleSpot : MonoBehaviour
{
    // the vehicle prefabs, in the order of the garage spots.
    public GameObject[] vehiclePrefabs;
    [HideInInspector]
    public GameObject vehicle;

    private void Awake()
    {
        GameObject prefab = vehiclePrefabs[GamePreferences.Instance.GetSelectedVehicleIndex()];
        vehicle = Instantiate(prefab, transform.position, Quaternion.identity);
        vehicle.name = prefab.name;
    }
}

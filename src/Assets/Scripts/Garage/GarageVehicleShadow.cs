/*
 * Keeps this shadow's x locked to the sibling VehicleController under the same parent, at the gap
 * measured in Start.
 */
using UnityEngine;

public class GarageVehicleShadow :MonoBehaviour {
    Transform vehiclePosition;
    float offsetX;
    void Start () {
        vehiclePosition = transform.parent.GetComponentInChildren<VehicleController>().transform;
        offsetX = transform.position.x - vehiclePosition.position.x;
    }
    void Update () {
      transform.position = new Vector3 (vehiclePosition.position.x + offsetX, transform.position.y, transform.position.z);   
    }
}

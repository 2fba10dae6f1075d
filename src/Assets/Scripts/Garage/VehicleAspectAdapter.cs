using UnityEngine;

// Scene component that fits the garage vehicle to the screen's aspect ratio; the garage camera only holds it.
public class VehicleAspectAdapter : MonoBehaviour
{
}

/*
 * Moves the parallax background camera every physics step, shifting its x by the vehicle's travel
 * from the start scaled by smoothStep and setting its z between minZ and maxZ from the main
 * camera's zoom level.
 */
using UnityEngine;

public class ParallaxCamera : MonoSingletonDestructable<ParallaxCamera>
{
    public float smoothStep;

    public float minZ;
    public float maxZ;

    private CameraZoom zoom;

    private Transform vehicle;

    private float initialX;
    private float vehicleInitialX;

    // Use this for initialization
    private void Start()
    {
        vehicle = GameObject.FindGameObjectWithTag("Vehicle").transform;

        initialX = transform.position.x;
        vehicleInitialX = vehicle.position.x;

        zoom = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraZoom>();
    }

    private void FixedUpdate()
    {
        if (vehicle == null)
        {
            vehicle = GameObject.FindGameObjectWithTag("Vehicle").transform;
        }

        // If the vehicle has moved 10 units right and smoothStep is 0.5, xOffset is -5, so newX is
        // initialX + 5.
        var xOffset = (vehicleInitialX - vehicle.position.x) * smoothStep;
        float newX = initialX - xOffset;

        float normalizedOrtho = zoom.GetNormalizedOrtho();
        if (float.IsNaN(normalizedOrtho))
        {
            normalizedOrtho = 0;
        }

        float newZ = minZ + (maxZ - minZ) * (normalizedOrtho);
        // maxZ is passed as the lower bound and minZ as the upper, so this clamp holds the
        // intended range when minZ is the larger value.
        newZ = Mathf.Clamp(newZ, maxZ, minZ);

        transform.position = new Vector3(newX, transform.position.y, newZ);
    }
}

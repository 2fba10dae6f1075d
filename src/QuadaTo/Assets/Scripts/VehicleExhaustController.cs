/*
 * Sets the vehicle's exhaust particle rate each frame. It is full maxEmissionLimit while the
 * vehicle accelerates or reverses, unless the torque ramp is at full and the speed has reached
 * maxSpeedForEmission, and zero otherwise. The vehicle is found once in Start by the Vehicle tag.
 */
using UnityEngine;

public class VehicleExhaustController : MonoBehaviour
{
    public float minEmissionThreshold;
    public float maxEmissionLimit;

    [Tooltip("The maximum vehicle speed at which the engine will emit exhaust")]
    public float maxSpeedForEmission;

    VehicleController vehicleController;

    Rigidbody2D vehicleBody;

    ParticleSystem particles;

    /// <summary>
    /// EmissionModule is a struct, but its setters write through to the particle system, so caching
    /// it once is enough.
    /// </summary>
    ParticleSystem.EmissionModule emission;

    float emissionRate = 0;

    private void Start()
    {
        particles = GetComponent<ParticleSystem>();
        emission = particles.emission;
        vehicleController = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<VehicleController>();
        vehicleBody = vehicleController.GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        if (vehicleController.state == VehicleController.VehicleState.ACCELERATING
            || vehicleController.state == VehicleController.VehicleState.REVERSING)
        {
            if (ShouldEmitExhaust())
            {
                emissionRate = maxEmissionLimit;
            }
            else {
                emissionRate = 0;
            }
        }
        else {
            emissionRate = 0;
        }

        emission.rateOverTime = new ParticleSystem.MinMaxCurve(emissionRate);
    }

    bool ShouldEmitExhaust()
    {
        float torqueRatio = vehicleController.torqueDelivery.GetTorqueOutputScale();
        float vehicleSpeed = vehicleBody.velocity.magnitude;

        // Example: speed 5 with maxSpeedForEmission 10 gives 0.5, so exhaust shows.
        float speedRatio = Mathf.Clamp(vehicleSpeed, 0, maxSpeedForEmission) / maxSpeedForEmission;

        if (torqueRatio < 1 || speedRatio < 1)
            return true;

        return false;
    }
}

/*
 * Keeps a dirt particle emitter at the bottom of a wheel and turns its emission on or off.
 */
using UnityEngine;

public class DirtEmitionController : MonoBehaviour
{
    public LayerMask groundMask;
    public Transform wheel;
    public float emissionRate;

    private CircleCollider2D wheelCollider;
    private ParticleSystem particles;
    private ParticleSystem.EmissionModule emission;

    public void Initialize(Transform wheelTransform, CircleCollider2D circleCollider)
    {
        wheelCollider = circleCollider;
        wheel = wheelTransform;

        // The emission module writes through to its particle system, so the stored copy still
        // controls the live rate.
        emission = GetComponent<ParticleSystem>().emission;
        particles = GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        // Assumes Initialize has set the collider. Example: a wheel at y 2 with radius 0.5 puts
        // the emitter at y 1.5.
        transform.position = new Vector3(wheel.position.x, wheel.position.y - wheelCollider.radius, wheel.position.z);
    }

    public void Emit()
    {
        emission.rateOverTime = new ParticleSystem.MinMaxCurve(emissionRate);
    }

    public void Stop()
    {
        // A rate of zero only stops new particles, and live ones finish their lifetime.
        emission.rateOverTime = new ParticleSystem.MinMaxCurve(0);
    }
}

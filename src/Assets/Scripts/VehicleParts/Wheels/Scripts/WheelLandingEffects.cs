/*
 * Plays a landing particle burst and sound when a wheel touches ground, sized by how far it fell.
 * While the ground detector reports airborne, Update keeps the largest downward raycast distance.
 * On the next ground collision, if the detector says grounded and not in water, isGroundHit is set
 * and the recorded height sets particle size and count, then resets.
 */
using UnityEngine;

public class WheelLandingEffect : MonoBehaviour {
    public ParticleSystem ps;
    private ParticleSystem.MainModule main;
    private ParticleSystem.MinMaxCurve startSizeCurve;
    public LayerMask groundMask;
    public LayerMask anySurfaceGroundMask;
    public WheelGroundDetector groundDetector;

    public int minParticleCount;
    public int maxParticleCount;
    public int randomOffset;

    public float maxSizeSmallest = 0.3f;
    public float maxSizeLargest = 1f;

    public bool isGroundHit;

    public AirDetector airDetector;

    public float maxHeightBeforeLanding;
    private Vector3 wheelRadiusOffset;
    private RaycastHit2D groundRaycast;

    public void Start() {
        wheelRadiusOffset = new Vector3(0, GetComponent<CircleCollider2D>().radius, 0);

        main = ps.main;
        startSizeCurve = ps.main.startSize;
    }

    private void Update() {

        if (!groundDetector.isGrounded) {
            // Cast from the bottom of the wheel, the centre minus the collider radius, up to
            // maxJumpHeight. A miss gives distance 0 and leaves the maximum unchanged.
            groundRaycast = Physics2D.Raycast(transform.position - wheelRadiusOffset, Vector2.down, maxJumpHeight, anySurfaceGroundMask);
            if (maxHeightBeforeLanding < groundRaycast.distance) {
                maxHeightBeforeLanding = groundRaycast.distance;
            }
        }

    }

    static float maxJumpHeight = 5;

    private void OnCollisionEnter2D(Collision2D col) {
        // isGroundHit blocks repeat bursts until the ground detector clears it when the wheel
        // fully leaves the ground.
        if (!isGroundHit && groundDetector.isGrounded && groundMask.IsLayerInLayerMask(col.collider.gameObject.layer)) {
            if (groundDetector.isInWater) return;
            isGroundHit = true;

            PlayAnimation(col);

        }
    }

    private bool garageSpawned;

    private void PlayAnimation(Collision2D col) {
        if(GameStateManager.Instance.IsGarageScreen()) {
            // On the garage screen the first landing is skipped and later ones play.
            if(!garageSpawned) {
                garageSpawned = true;
                return;
            }
        } else if(GameStateManager.Instance.IsCustomizationScreen() || GameStateManager.Instance.IsTuningScreen()) {
            return;
        } else {
            if (GameplayStateController.Instance.gameState != GameplayStateController.GameState.PLAYING) {
                return;
            }
        }

        AudioController.instance.PlayRandomWheelLandingSound();

        //the bigger the particle system sizes, the higher the vehicle jumps. Vice-versa
        var heightMultiplier = Mathf.Clamp01(maxHeightBeforeLanding / maxJumpHeight);
        // Only reached past the screen checks, so an early return keeps the old height for the
        // next landing.
        maxHeightBeforeLanding = 0;
        startSizeCurve.constantMax = maxSizeSmallest + ((maxSizeLargest - maxSizeSmallest) * heightMultiplier);
        main.startSize = startSizeCurve;

        //calculate max number of particles
        main.maxParticles = Mathf.RoundToInt(minParticleCount + (maxParticleCount - minParticleCount) * heightMultiplier + Random.Range(-randomOffset, randomOffset));

        if (col.contacts != null && col.contacts.Length > 0) {
            ps.transform.position = col.contacts[0].point;
            ps.Play();
        } else {
            print("no contact point in collision");
        }

    }
}

/*
 * Classifies the vehicle's contact with the ground every frame, using two partial wheel detectors
 * and the body colliders, and publishes flags such as isAiring that AirTrickController reads. Only
 * the fully airing state, with both wheels lifted and no body contact, changes physics: it sets
 * the body's gravity scale between groundedGravity and airingGravity based on a downward raycast.
 * Every other state resets the gravity scale to groundedGravity, so leaving the air restores
 * normal gravity on the same frame.
 */
using UnityEngine;

public class AirDetector : MonoBehaviour
{
    [Tooltip("The maximum height the vehicle has to be above the ground in order to be 100% considered airing. At maximum value airing gravity is at full.")]
    public float maxJumpHeight;
    [Tooltip("The gravity with which the vehicle is when it's grounded.")]
    public float groundedGravity = 1f;
    [Tooltip("The gravity when the vehicle is at maximum jump height.")]
    public float airingGravity = 0.85f;
    public LayerMask obstaclesMask;
    public bool showDebugRays;
    [HideInInspector]
    public bool isAiring;
    [HideInInspector]
    public bool isPartiallyAiring;
    [HideInInspector]
    public bool isOneWheelGrounded;
    [HideInInspector]
    public bool isVehicleBodyTouchingGround;
    [HideInInspector]
    public bool isFrontWheelLifted;
    [HideInInspector]
    public bool isRearWheelLifted;
    [HideInInspector]
    public Rigidbody2D vehicleBody;
    /// <summary>
    /// CheckVehicleTouchingGround checks these in order. An empty array means the body never counts
    /// as touching.
    /// </summary>
    public Collider2D[] bodyColliders;
    [HideInInspector]
    public VehicleController vehicleController;

    public PartialGroundDetector frontPartialDetector;
    public PartialGroundDetector rearPartialDetector;

    private RaycastHit2D groundRaycast;

    private void Start()
    {
        // Both are taken from this same GameObject, so the detector must sit on the object that
        // carries the vehicle's Rigidbody2D.
        vehicleBody = GetComponent<Rigidbody2D>();
        vehicleController = GetComponent<VehicleController>();
    }

    private void Update()
    {
        isFrontWheelLifted = !frontPartialDetector.IsOnGround();
        isRearWheelLifted = !rearPartialDetector.IsOnGround();
        // Must run before the branch chain, because it refreshes isVehicleBodyTouchingGround,
        // which every branch tests.
        CheckVehicleTouchingGround();
        // The branches cover every combination of wheel and body contact. Only both wheels lifted
        // with no body contact counts as airing.
        if (isFrontWheelLifted == true && isRearWheelLifted == true && isVehicleBodyTouchingGround == false)
        {
            isAiring = true;
            isPartiallyAiring = false;
            isOneWheelGrounded = false;
            SetAirSettings();
        }
        else if (isFrontWheelLifted == true && isRearWheelLifted == true && isVehicleBodyTouchingGround == true)
        {
            // Both wheels off the ground while the body touches an obstacle counts as partially
            // airing, with normal gravity.
            isPartiallyAiring = true;
            isAiring = false;
            isOneWheelGrounded = false;
            ResetAirSettings();
        }
        else if (isFrontWheelLifted == false && isRearWheelLifted == false && isVehicleBodyTouchingGround == true)
        {
            isPartiallyAiring = false;
            isAiring = false;
            isOneWheelGrounded = false;
            ResetAirSettings();
        }
        else if (isFrontWheelLifted == false && isRearWheelLifted == false && isVehicleBodyTouchingGround == false)
        {
            isPartiallyAiring = false;
            isAiring = false;
            isOneWheelGrounded = false;
            ResetAirSettings();
        }
        else if (isFrontWheelLifted == true && isRearWheelLifted == false && isVehicleBodyTouchingGround == true)
        {
            isPartiallyAiring = false;
            isAiring = false;
            isOneWheelGrounded = false;
            ResetAirSettings();
        }
        else if (isFrontWheelLifted == false && isRearWheelLifted == true && isVehicleBodyTouchingGround == true)
        {
            isPartiallyAiring = false;
            isAiring = false;
            isOneWheelGrounded = false;
            ResetAirSettings();
        }
        else if (isFrontWheelLifted == false && isRearWheelLifted == true && isVehicleBodyTouchingGround == false)
        {
            isPartiallyAiring = false;
            isAiring = false;
            // One wheel on the ground with the body clear sets isOneWheelGrounded. The mirrored
            // case below does the same.
            isOneWheelGrounded = true;
            ResetAirSettings();
        }
        else if (isFrontWheelLifted == true && isRearWheelLifted == false && isVehicleBodyTouchingGround == false)
        {
            isPartiallyAiring = false;
            isAiring = false;
            isOneWheelGrounded = true;
            ResetAirSettings();
        }
        else
        {
            print("Something else is happening when airing?");
            isPartiallyAiring = false;
            isAiring = false;
            isOneWheelGrounded = false;
            ResetAirSettings();
        }
    }

    private void SetAirSettings()
    {
        // The ray length is maxJumpHeight, so ground farther away than that is not hit at all.
        groundRaycast = Physics2D.Raycast(vehicleBody.transform.position, Vector2.down, maxJumpHeight, obstaclesMask);
        // With no hit the factor stays 1, which gives full airingGravity.
        float normalizedGravityHeight = 1f;
        if (groundRaycast.collider != null)
        {
            // The factor is 1 minus the fraction of maxJumpHeight covered. With maxJumpHeight 10
            // and ground 4 below, 1 - 0.4 = 0.6.
            normalizedGravityHeight = Mathf.Clamp01(1f - (groundRaycast.distance / maxJumpHeight));
            if (showDebugRays)
            {
                Debug.DrawRay(vehicleBody.transform.position, Vector2.down * groundRaycast.distance, Color.red);
            }
        }
        // Linear blend: a factor of 0 gives groundedGravity and 1 gives airingGravity. With the
        // defaults 1 and 0.85 and a factor of 0.6, 1 - 0.15 * 0.6 = 0.91.
        vehicleBody.gravityScale = groundedGravity - ((groundedGravity - airingGravity) * normalizedGravityHeight);
    }

    private void ResetAirSettings()
    {
        vehicleBody.gravityScale = groundedGravity;
    }

    private bool CheckVehicleTouchingGround()
    {
        // Stops at the first collider touching any layer in obstaclesMask. The flag is also stored
        // for other scripts, and Update ignores the return value.
        for (int i = 0; i < bodyColliders.Length; i++)
        {
            if (Physics2D.IsTouchingLayers(bodyColliders[i], obstaclesMask))
            {
                isVehicleBodyTouchingGround = true;
                return true;
            }
        }
        isVehicleBodyTouchingGround = false;
        return false;
    }
}

/*
 * Each physics step, eases the vehicle virtual camera's field of view between minOrtho and
 * maxOrtho in proportion to vehicle speed over the upgrade manager's max speed. It copies the
 * result to the collectable camera and shifts the framing transposer's screen X with a damped copy
 * of the same speed ratio. After PlayerDismounted, it eases the player camera toward
 * playerDismountOrthoZoom instead, and the collectable camera follows the main camera.
 */
using UnityEngine;
using Cinemachine;

public class CameraZoom : MonoBehaviour
{
    public Camera mainCamera;
    public Camera collectableCamera;
    public CameraFollower cameraFollower;
    CinemachineVirtualCamera vehicleCamera;
    CinemachineVirtualCamera playerCamera;

    public float minOrtho;
    public float maxOrtho;
    public float lerpFactor;
    public float speedProgression;
    public float maxJumpHeight;
    public float jumpHeightOffset;
    public LayerMask groundMask;
    public float height;
    public float playerDismountOrthoZoom;
    public bool isPlayerDismounted;

    public SpeedOrthoPair[] speedOrthoGates;

    CinemachineFramingTransposer framingTransposer;
    public float minScreenPositionX;
    public float maxScreenPositionX;
    public float screenPositionDamping;
    float speedProgressionDamped;

    Rigidbody2D vehicleBody;
    public float vehicleSpeed;
    public float speedTargetOrtho;
    public float maxVehicleSpeed;

    void Start()
    {
        vehicleCamera = cameraFollower.VehicleVCam;
        playerCamera = cameraFollower.PlayerVCam;
        // The ortho-named values are applied as perspective field-of-view values.
        vehicleCamera.m_Lens.FieldOfView = minOrtho;

        vehicleBody = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<Rigidbody2D>();
        var upgradeManager = vehicleBody.GetComponent<VehicleUpgradeManager>();
        maxVehicleSpeed = upgradeManager.GetMaxVehicleSpeed();

        framingTransposer = vehicleCamera.GetCinemachineComponent<CinemachineFramingTransposer>();
    }

    private void FixedUpdate()
    {
        if (isPlayerDismounted)
        {
            playerCamera.m_Lens.FieldOfView = playerCamera.m_Lens.FieldOfView + (playerDismountOrthoZoom - playerCamera.m_Lens.FieldOfView) * lerpFactor;
            collectableCamera.fieldOfView = mainCamera.fieldOfView;
            return;
        }

        vehicleSpeed = vehicleBody.velocity.magnitude;
        // Example: speed 15 with max 30 gives 0.5, so the target is halfway between minOrtho and
        // maxOrtho. Speeds above max clamp to 1.
        var normalizedSpeed = Mathf.Clamp01(Mathf.Abs(vehicleSpeed) / maxVehicleSpeed);
        speedTargetOrtho = minOrtho + (maxOrtho - minOrtho) * normalizedSpeed;

        var fallbackOrthoValue = speedTargetOrtho;

        // NaN comes from 0/0 when both speed and maxVehicleSpeed are 0, and Clamp01 passes NaN
        // through. In that case the camera falls back to minOrtho.
        if (float.IsNaN(fallbackOrthoValue))
        {
            fallbackOrthoValue = minOrtho;
        }

        // Each step closes a lerpFactor share of the remaining gap. For example, 0.1 moves the
        // view 10% of the way toward the target per step.
        vehicleCamera.m_Lens.FieldOfView = vehicleCamera.m_Lens.FieldOfView + (fallbackOrthoValue - vehicleCamera.m_Lens.FieldOfView) * lerpFactor;
        collectableCamera.fieldOfView = vehicleCamera.m_Lens.FieldOfView;


        speedProgressionDamped = speedProgressionDamped + (normalizedSpeed - speedProgressionDamped) * screenPositionDamping;
        framingTransposer.m_ScreenX = minScreenPositionX + (maxScreenPositionX - minScreenPositionX) * speedProgressionDamped;
    }

    public void PlayerDismounted()
    {
        isPlayerDismounted = true;
    }

    public float GetNormalizedOrtho()
    {
        // Returns 0 at minOrtho and 1 at maxOrtho.
        return ((vehicleCamera.m_Lens.FieldOfView - minOrtho) / (maxOrtho - minOrtho));
    }

    [System.Serializable]
    public class SpeedOrthoPair
    {
        public float speed;
        public float ortho;
    }
}

using UnityEngine;

// The HUD tachometer needle: turns with the engine's power build-up and reports it as rpm progress (0..1).
public class HudRpmHand : MonoBehaviour
{
    public static HudRpmHand instance;

    [Tooltip("Needle angle at idle.")]
    public float minAngle;
    [Tooltip("Needle angle at full rpm.")]
    public float maxAngle;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(minAngle, maxAngle, GetCurrentRpmProgress()));
    }

    public float GetCurrentRpmProgress()
    {
        return GameStateManager.Instance.CurrentVehicleController.torqueDelivery.GetTorqueNormalized();
    }
}

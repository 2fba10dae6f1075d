/*
 * Forwards on-screen gas and brake button events to the tagged vehicle's VehicleInputReciever and
 * reloads the scene on reset. When a DemoLevelManager instance exists, presses are forwarded only
 * once HasRunOnce is set, and the first gas press after that also calls CheckRightCircle. Releases
 * are always forwarded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonInputReceiver : MonoBehaviour
{

    private VehicleInputReciever vehicleInputReceiver;

    private void Start()
    {
        vehicleInputReceiver = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<VehicleInputReciever>();
    }

    public void OnGasPressed()
    {
        if (DemoLevelManager.Instance == null)
        {
            vehicleInputReceiver.OnGasPressed();
            return;
        }

        // InitialButtonPressedOnce is set right after the call, so CheckRightCircle runs once per
        // demo manager.
        if (!DemoLevelManager.Instance.InitialButtonPressedOnce && DemoLevelManager.HasRunOnce)
        {
            DemoLevelManager.Instance.CheckRightCircle();

            DemoLevelManager.Instance.InitialButtonPressedOnce = true;
        }

        if (DemoLevelManager.HasRunOnce)
        {
            vehicleInputReceiver.OnGasPressed();
        }
    }

    public void OnGasReleased()
    {
        vehicleInputReceiver.OnGasReleased();
    }

    public void OnBrakePressed()
    {
        if (DemoLevelManager.Instance == null)
        {
            vehicleInputReceiver.OnBrakePressed();
            return;
        }

        if (DemoLevelManager.HasRunOnce)
        {
            vehicleInputReceiver.OnBrakePressed();
        }
    }

    public void OnBrakeReleased()
    {
        vehicleInputReceiver.OnBrakeReleased();
    }

    public void Reset()
    {
        // Restores normal time with a 0.02 s fixed step before reloading, because CameraFollower's
        // slowdown can leave both the time scale and the fixed step at 0.
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}

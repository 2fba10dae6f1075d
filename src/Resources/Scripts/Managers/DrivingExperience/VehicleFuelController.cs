/*
 * Burns fuel with time once the game has started and reports the low-fuel and out-of-fuel states.
 * Elapsed time is turned into a remaining fraction of the capacity. Subscribers hear when the
 * fraction crosses lowFuelLimit, and the vehicle controller is flagged when it reaches zero.
 * Collecting fuel resets the clock.
 */
using UnityEngine;

public class VehicleFuelController : MonoBehaviour
{
    public delegate void OnLowFuelStateChanged(bool state);

    public float fuelCapacity;

    public event OnLowFuelStateChanged LowFuelStateChanged = (state) => { };

    public bool isLowFuel { get; private set; }
    public float lowFuelLimit = .25f;

    [HideInInspector]
    public float remainingPercentage;

    [HideInInspector]
    public bool isOutOfFuel;

    [HideInInspector]
    public VehicleController controller;

    private float accum;
    private bool vehicleOutOfFuel;

    private void Awake()
    {
        controller = GetComponent<VehicleController>();
    }

    private void Update()
    {
        if (!controller.hasGameStarted)
            return;

        if (!isOutOfFuel)
        {
            // Elapsed time stops growing once fuel runs out, so the fraction stays at zero until
            // fuel is collected.
            accum += Time.deltaTime;
            remainingPercentage = GetRemainingFuelPercentage();

            // The event fires only on a change of state, not on every frame.
            if (remainingPercentage <= lowFuelLimit)
            {
                if (!isLowFuel)
                {
                    isLowFuel = true;
                    LowFuelStateChanged.Invoke(isLowFuel);
                }
            }
            else
            {
                if (isLowFuel)
                {
                    isLowFuel = false;
                    LowFuelStateChanged.Invoke(isLowFuel);
                }
            }

            // With a capacity of 60, the fraction is 0.25 (low fuel) after 45 seconds and 0 (out
            // of fuel) after 60 seconds.
            if (remainingPercentage <= 0)
            {
                isOutOfFuel = true;
                controller.isOutOfFuel = true;
                print("FUEL CONTROLLER: OUT OF FUEL");
            }
        }
    }

    public float GetRemainingFuelPercentage()
    {
        // Clamp01 keeps the value in 0..1, so time past the capacity still returns 0.
        return Mathf.Clamp01(1 - (accum / fuelCapacity));
    }

    public void OutOfFuel()
    {
        // This flag is separate from isOutOfFuel and is never reset here, so the notifications run
        // at most once per component.
        if (!vehicleOutOfFuel)
        {
            vehicleOutOfFuel = true;
            print("OUT OF FUEL!");

            GameObject.FindGameObjectWithTag("GameplayController").GetComponent<GameplayStateController>().OnVehicleOutOfFuel();
            GameObject mainCam = GameObject.FindGameObjectWithTag("MainCamera");
            mainCam.GetComponent<CameraFollower>().OnPlayerDismount();
            mainCam.GetComponent<CameraZoom>().PlayerDismounted();
        }
    }

    public void FuelCollected()
    {
        isOutOfFuel = false;
        controller.isOutOfFuel = false;
        // The next Update recomputes a full tank, and if isLowFuel was set it fires
        // LowFuelStateChanged(false).
        accum = 0;
    }
}

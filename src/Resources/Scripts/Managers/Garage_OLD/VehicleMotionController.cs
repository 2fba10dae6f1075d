/*
 * Tracks whether gas and brake are held and steadies the vehicle in the air. While airborne,
 * zeroing the body's spin on gas or brake changes lets the player counter-steer from rest. Wheel
 * behavior is passed to the vehicle controller.
 */
using UnityEngine;

public class VehicleMotionController : MonoBehaviour
{
    public bool isGasPressed;
    public bool isBrakePressed;

    public AirDetector airDetector;
    public VehicleController wheelController;

    private float maxAngularVelocity;

    private Rigidbody2D body;

    private void Start()
    {
        body = GetComponent<Rigidbody2D>();
    }

    public void OnGasPressed()
    {
        // Zeroing the spin on a press in the air makes the new input start from no rotation.
        if (airDetector.isAiring)
        {
            body.angularVelocity = 0;
            wheelController.CounterSteerResetAngularVelocity();
        }
        isGasPressed = true;
    }

    public void OnGasReleased()
    {
        isGasPressed = false;
        // Only releasing gas with the brake up calls the controller's no-brakes release.
        if (!isBrakePressed)
        {
            wheelController.GasReleasedNoBrakes();
        }
        if (isBrakePressed)
        {
            if (airDetector.isAiring)
            {
                body.angularVelocity = 0;
            }
        }
    }

    public void OnBrakePressed()
    {
        if (airDetector.isAiring)
        {
            if (airDetector.isAiring)
            {
                body.angularVelocity = 0;
                wheelController.CounterSteerResetAngularVelocity();
            }
        }
        isBrakePressed = true;
    }

    public void OnBrakeReleased()
    {
        isBrakePressed = false;
        // Releasing one pedal while the other is still held zeroes the spin in the air, so the
        // remaining input starts from rest.
        if (isGasPressed)
        {
            
            if (airDetector.isAiring)
            {
                body.angularVelocity = 0;
            } 
        }
    }
}

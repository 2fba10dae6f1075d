/*
 * Maps keyboard arrows to throttle and brake, passing each press and release to the motion
 * controller. Right is gas and left is brake, and the public handlers can also be called directly.
 */
using UnityEngine;

public class VehicleInputReciever : MonoBehaviour
{
    public VehicleMotionController motionController;

    public void Update()
    {
        if(Input.GetKeyDown(KeyCode.RightArrow))
        {
            OnGasPressed();
        }

        // Key-up is forwarded separately because the motion controller tracks held state.
        if(Input.GetKeyUp(KeyCode.RightArrow))
        {
            OnGasReleased();
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            OnBrakePressed();
        }

        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            OnBrakeReleased();
        }
    }

    public void OnGasPressed()
    {
        motionController.OnGasPressed();
    }

    public void OnGasReleased()
    {
        motionController.OnGasReleased();
    }

    public void OnBrakePressed()
    {
        motionController.OnBrakePressed();
    }

    public void OnBrakeReleased()
    {
        motionController.OnBrakeReleased();
    }
}

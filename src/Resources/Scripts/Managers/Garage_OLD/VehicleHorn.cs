/*
 * Reacts to taps on the garage's selected vehicle. A tap on the car sounds its horn and bumps it
 * upward, and a tap on the driver's head or body pushes that part sideways. FixedUpdate checks the
 * first touch against three layer masks and starts a coroutine for each hit. Each coroutine waits
 * one physics step and acts only if the selection is unchanged and the screen is not blocked. The
 * shared isTouched flag then gates every touch for touchInterval seconds.
 */
using System.Collections;
using UnityEngine;

public class VehicleHorn : MonoBehaviour
{
    public AudioClip faceSlap;
    public AudioClip bodyHit;
    public Dialogue[] blockers;

    public LayerMask vehicleMask, headMask, bodyMask;

    public GarageVehicleCamera vehicleCam;
    public Camera vehicleCamera;
    public float maxRaycastDistance = 15f;

    public float headTouchForce, bodyTouchForce;
    public bool isTouched;
    public float touchInterval = 1f;
    private int touchedVehicleIndex;
    private float maxTouchOffsetDistance = 2f;

    private void Start()
    {
        // Touches also produce mouse events.
        Input.simulateMouseWithTouches = true;
    }

    public IEnumerator OnVehicleTouched(Vector2 touchOrigin)
    {
        // Only the horizontal distance from the selected vehicle counts; a tap more than 2 units
        // to either side is ignored.
        float touchDifference = Mathf.Abs(touchOrigin.x - vehicleCam.GetCurrentSelectedVehicle().position.x);
        if (touchDifference > maxTouchOffsetDistance)
            yield break;

        // A fenced vehicle does not react.
        if (VehicleManager.instance.IsVehicleLocked())
            yield break;

        // The index is stored before the one-step wait so that a tap during a swipe to another
        // vehicle is dropped.
        touchedVehicleIndex = vehicleCam.currentVehicleIndex;

        yield return new WaitForFixedUpdate();

        if (!IsScreenBlocked())
        {
            if (touchedVehicleIndex == vehicleCam.currentVehicleIndex)
            {
                // When several masks hit on the same touch, only the coroutine that resumes first
                // acts, since it sets isTouched before the others check it.
                if (!isTouched)
                {
                    isTouched = true;
                    AudioController.instance.PlaySound(vehicleCam.GetCurrentSelectedVehicle().GetComponent<VehicleController>().hornSound);
                    // An upward impulse applied at the touch point, so a tap off-center also tips
                    // the vehicle.
                    vehicleCam.GetCurrentSelectedVehicle().GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0, VehicleManager.instance.GetSelectedVehicleUpgradeManager().controller.touchBeepForce), touchOrigin, ForceMode2D.Impulse);
                    StartCoroutine(TouchInterval());
                }
            }
        }
    }

    public IEnumerator OnHeadTouched(Vector2 touchOrigin)
    {
        float touchDifference = Mathf.Abs(touchOrigin.x - vehicleCam.GetCurrentSelectedVehicle().position.x);
        if (touchDifference > maxTouchOffsetDistance)
            yield break;

        if (VehicleManager.instance.IsVehicleLocked())
            yield break;

        touchedVehicleIndex = vehicleCam.currentVehicleIndex;

        yield return new WaitForFixedUpdate();

        if (!IsScreenBlocked())
        {
            if (touchedVehicleIndex == vehicleCam.currentVehicleIndex)
            {
                if (!isTouched)
                {
                    isTouched = true;
                    AudioController.instance.PlaySound(faceSlap);
                    // A sideways impulse on the driver's head at the touch point.
                    vehicleCam.GetCurrentSelectedVehicle().GetComponentInChildren<PlayerController>().playerHead.AddForceAtPosition(new Vector2(headTouchForce, 0), touchOrigin, ForceMode2D.Impulse);
                    StartCoroutine(TouchInterval());
                }
            }
        }
    }

    public IEnumerator OnBodyTouched(Vector2 touchOrigin)
    {
        float touchDifference = Mathf.Abs(touchOrigin.x - vehicleCam.GetCurrentSelectedVehicle().position.x);
        if (touchDifference > maxTouchOffsetDistance)
            yield break;

        if (VehicleManager.instance.IsVehicleLocked())
            yield break;

        touchedVehicleIndex = vehicleCam.currentVehicleIndex;

        yield return new WaitForFixedUpdate();

        if (!IsScreenBlocked())
        {
            if (touchedVehicleIndex == vehicleCam.currentVehicleIndex)
            {
                if (!isTouched)
                {
                    isTouched = true;
                    AudioController.instance.PlaySound(bodyHit);
                    // Same as the head tap, but aimed at the driver's body with its own force and
                    // sound.
                    vehicleCam.GetCurrentSelectedVehicle().GetComponentInChildren<PlayerController>().playerBody.AddForceAtPosition(new Vector2(bodyTouchForce, 0), touchOrigin, ForceMode2D.Impulse);
                    StartCoroutine(TouchInterval());
                }
            }
        }
    }

    private IEnumerator TouchInterval()
    {
        yield return new WaitForSeconds(touchInterval);
        // Clearing the flag ends the cooldown and lets FixedUpdate accept touches again.
        isTouched = false;
    }

    private void FixedUpdate()
    {
        if (!isTouched && Input.touchCount > 0)
        {
            // Only the origin of the camera ray is used, as a world point under the finger.
            Vector2 touchOrigin = vehicleCamera.ScreenPointToRay(Input.GetTouch(0).position).origin;

            // A zero direction makes each raycast a point test at the touch origin.
            if (Physics2D.Raycast(touchOrigin, Vector2.zero, maxRaycastDistance, vehicleMask))
            {
                StartCoroutine(OnVehicleTouched(touchOrigin));
            }

            if (Physics2D.Raycast(touchOrigin, Vector2.zero, maxRaycastDistance, headMask))
            {
                StartCoroutine(OnHeadTouched(touchOrigin));
            }

            if (Physics2D.Raycast(touchOrigin, Vector2.zero, maxRaycastDistance, bodyMask))
            {
                StartCoroutine(OnBodyTouched(touchOrigin));
            }
        }
    }

    private bool IsScreenBlocked()
    {
        bool blocker = false;

        // Stops at the first dialogue that is blocking; with no blockers, only an active camera
        // drag blocks.
        foreach (Dialogue blocker_dialog in blockers)
        {
            blocker = blocker_dialog.isBlockingWay;
            if (blocker)
                break;
        }

        if (vehicleCam.IsDragInProress())
            blocker = true;

        return blocker;
    }
}

/*
 * Drives a boat forward once a vehicle boards it. The first matching trigger entry marks the
 * current vehicle as on the boat and starts a delayed push. After the delay, a one-off impulse is
 * applied, and FixedUpdate then adds a constant rightward force whenever the ground detector
 * reports no ground contact. enteredCount tracks overlapping colliders, so only the last exit ends
 * boarding, stops the push and cancels a pending delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoatPusher : MonoBehaviour
{
    public float pushDelay;
    [Tooltip("The impulse force that is applied right when the boat starts pushing.")]
    public float pushStartImpulseForce;
    [Tooltip("The constant force that is applied while the vehicle is inside the trigger area of the boat pusher.")]
    public float constantPushForce;
    public Rigidbody2D boat;
    public LayerMask triggerMask;
    public bool isEntered;
    public bool shouldPush;
    /// <summary>
    /// Number of triggerMask colliders currently inside. One vehicle can overlap with several
    /// colliders at once, so boarding ends only when this drops to zero or below.
    /// </summary>
    public int enteredCount;
    public BoatPushedGroundDetector groundDetector;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (ExtensionMethods.IsLayerInLayerMask(triggerMask, collision.gameObject.layer))
        {
            enteredCount++;

            if (!isEntered)
            {
                isEntered = true;
                shouldPush = false;
                GameStateManager.Instance.CurrentVehicleController.IsOnBoat = true;
                // Started only on the first entry, so extra colliders entering do not queue
                // further delayed pushes.
                StartCoroutine(DelayPush());
            }
        }
    }

    private void FixedUpdate()
    {
        if (shouldPush && !groundDetector.isTouchingGround)
        {
            boat.AddForce(new Vector2(constantPushForce, 0), ForceMode2D.Force);
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (ExtensionMethods.IsLayerInLayerMask(triggerMask, collision.gameObject.layer))
        {
            enteredCount--;

            if (enteredCount <= 0)
            {
                isEntered = false;
                GameStateManager.Instance.CurrentVehicleController.IsOnBoat = false;
                shouldPush = false;
                // Cancels a DelayPush that has not finished yet, so a vehicle that leaves early
                // never gets the impulse.
                StopAllCoroutines();
            }
        }
    }

    private IEnumerator DelayPush()
    {
        // The realtime wait makes the delay last the same wall-clock time even when Time.timeScale
        // is changed.
        yield return new WaitForSecondsRealtime(pushDelay);
        shouldPush = true;

        boat.AddForce(new Vector2(pushStartImpulseForce, 0), ForceMode2D.Impulse);
    }
}

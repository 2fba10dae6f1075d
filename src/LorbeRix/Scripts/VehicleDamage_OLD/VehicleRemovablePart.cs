/*
 * Breaks a vehicle part loose on its first contact with any layer in the vehicle's obstacle mask,
 * then fades it out and destroys it. Start must run before any collision so that the mask and the
 * sprite renderer are cached.
 */
using System.Collections;
using UnityEngine;

public class VehicleRemovablePart : MonoBehaviour
{
    public VehicleController controller;

    private SpriteRenderer sr;
    private LayerMask collisionMask;

    private bool isRemoved;
    private readonly float removeDelay = 5;

    private void Start()
    {
        collisionMask = controller.airDetector.obstaclesMask;
        sr = GetComponent<SpriteRenderer>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!isRemoved)
        {
            // True only when the collided layer's bit is already in the mask: with bits 8 and 9
            // set, layer 9 leaves the OR unchanged.
            if (collisionMask == (collisionMask | (1 << collision.gameObject.layer)))
            {
                Joint2D[] jointsToBeRemoved = GetComponents<Joint2D>();
                foreach (Joint2D joint in jointsToBeRemoved)
                {
                    Destroy(joint);
                }

                StartCoroutine(RemoveDelayed());
                // Setting the flag here makes later contacts skip the joint removal and the second
                // coroutine.
                isRemoved = true;
                gameObject.layer = LayerMask.NameToLayer("RemovedVehiclePart");
            }
        }
    }

    private IEnumerator RemoveDelayed()
    {
        yield return new WaitForSeconds(removeDelay);

        float accum = 0;
        float fadeDuration = 1.5f;

        // Alpha falls linearly with elapsed time, so at 0.75 of 1.5 seconds it is 0.5; RGB is
        // forced to white.
        while (accum < fadeDuration)
        {
            //fade sprite out
            sr.color = new Color(1, 1, 1, Mathf.Clamp01(1 - (accum / fadeDuration)));
            accum += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }

        Destroy(this.gameObject);
    }
}

/*
 * Wears down a vehicle rollcage through obstacle contact until it breaks off, then fades it and
 * destroys it like a removable part. Each new hit adds its relative speed, clamped to a range, to
 * a running total. Each physics step of lasting contact adds a fixed amount. The part detaches
 * once the total passes durability.
 */
using System.Collections;
using UnityEngine;

public class VehicleRollcage : MonoBehaviour
{
    [Tooltip("The minimum impact force when hitting the ground")]
    public float minImpactForce;
    [Tooltip("The maximum impact force when hitting the ground")]
    public float maxImpactForce;

    [Tooltip("The impact force applied every instance the vehicle is laying on the rollcage upside down. A large value will make it break off faster. A small value will break it after a longer period of time.")]
    public float stayImpactForce;

    [Tooltip("The total impact force recieved so far")]
    public float totalImpact;
    [Tooltip("The maximum impact force amount it can recieve before it breaks off.")]
    public float durability;

    public VehicleController controller;

    private SpriteRenderer sr;
    private LayerMask collisionMask;

    private bool isRemoved;
    private readonly float removeDelay = 3;

    private void Start()
    {
        collisionMask = controller.airDetector.obstaclesMask;
        sr = GetComponent<SpriteRenderer>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!isRemoved)
        {
            if (collisionMask == (collisionMask | (1 << collision.gameObject.layer)))
            {
                // For example, with min 2, max 10 and durability 25, three hits at speed 15 each
                // add 10, and the third makes the total 30, which breaks the part.
                float impactForce = Mathf.Clamp(collision.relativeVelocity.magnitude, minImpactForce, maxImpactForce);
                totalImpact += impactForce;
                print("Rollcage hit ENTER: impact force " + impactForce + " total impact " + totalImpact);

                // The comparison is strict, so a total exactly equal to durability keeps the part
                // attached.
                if(totalImpact > durability)
                {
                    Joint2D[] jointsToBeRemoved = GetComponents<Joint2D>();
                    foreach (Joint2D joint in jointsToBeRemoved)
                    {
                        Destroy(joint);
                    }

                    StartCoroutine(RemoveDelayed());
                    // The flag stops both handlers from destroying joints again or starting a
                    // second fade coroutine.
                    isRemoved = true;
                    SetRemovedPartSettings();
                }
            }
        }
    }

    /// <summary>
    /// Runs on every physics step while contact lasts, so resting upside down adds stayImpactForce
    /// each step and wears the cage out over time.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collision)
    {
        if (!isRemoved)
        {
            if (collisionMask == (collisionMask | (1 << collision.gameObject.layer)))
            {
                float impactForce = stayImpactForce;
                totalImpact += impactForce;
                print("Rollcage hit STAY: impact force " + impactForce + " total impact " + totalImpact);

                if (totalImpact > durability)
                {
                    Joint2D[] jointsToBeRemoved = GetComponents<Joint2D>();
                    foreach (Joint2D joint in jointsToBeRemoved)
                    {
                        Destroy(joint);
                    }

                    StartCoroutine(RemoveDelayed());
                    isRemoved = true;
                    SetRemovedPartSettings();
                }
            }
        }
    }

    private void SetRemovedPartSettings()
    {
        gameObject.layer = LayerMask.NameToLayer("RemovedVehiclePart");
    }

    private IEnumerator RemoveDelayed()
    {
        // The wait here is shorter than the one in VehicleRemovablePart.
        yield return new WaitForSeconds(removeDelay);

        float accum = 0;
        float fadeDuration = 1.5f;

        // Alpha goes from 1 to 0 over 1.5 seconds, so halfway through it is 0.5.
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

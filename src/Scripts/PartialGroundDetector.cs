/*
 * Tracks whether a trigger area overlaps ground or water. It counts overlapping ground colliders
 * so that leaving one of several does not clear the grounded flag.
 */
using UnityEngine;

public class PartialGroundDetector : MonoBehaviour
{
    public LayerMask anyGroundSurface;
    public bool isGrounded;
    public int enteredCount;
    public bool isInWater;

    public void OnEnable()
    {
        enteredCount = 0;
        isGrounded = false;
        isInWater = false;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Water is checked first and returns early, so a water collider never changes the ground
        // count even if its layer is in the mask.
        if (col.gameObject.layer == LayerMask.NameToLayer("Water"))
        {
            isInWater = true;
            return;
        }

        if (anyGroundSurface.IsLayerInLayerMask(col.gameObject.layer))
        {
            enteredCount++;
            isGrounded = true;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("Water"))
        {
            isInWater = false;
            return;
        }

        // Decrements only while grounded, so the count cannot go below zero from exits without a
        // matching enter.
        if (anyGroundSurface.IsLayerInLayerMask(col.gameObject.layer) && isGrounded == true)
        {
            enteredCount--;
            if (enteredCount == 0)
            {
                isGrounded = false;
            }
        }
    }

    /// <summary>
    /// Being in water counts as being on ground.
    /// </summary>
    public bool IsOnGround()
    {
        if (isInWater == true)
        {
            return true;
        }
        return isGrounded;
    }
}

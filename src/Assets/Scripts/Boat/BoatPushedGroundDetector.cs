/*
 * Keeps isTouchingGround in step with 2D trigger contacts. It is set when a collider on a
 * groundMask layer enters and cleared when one leaves. BoatPusher reads this flag to hold back its
 * push force.
 */
using UnityEngine;

public class BoatPushedGroundDetector : MonoBehaviour
{
    public LayerMask groundMask;
    public bool isTouchingGround;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (ExtensionMethods.IsLayerInLayerMask(groundMask, collision.gameObject.layer))
        {
            isTouchingGround = true;
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (ExtensionMethods.IsLayerInLayerMask(groundMask, collision.gameObject.layer))
        {
            isTouchingGround = false;
        }
    }
}

/*
 * Tracks whether a wheel's trigger overlaps ground or water, counting the ground colliders it is
 * inside so the wheel stays grounded until it leaves the last one. WheelLandingEffect reads
 * isGrounded and isInWater, and this clears that effect's isGroundHit on leaving the ground so the
 * next landing can play.
 */
using UnityEngine;

public class WheelGroundDetector : MonoBehaviour {

    public LayerMask groundCollisionMask;
    public bool isGrounded;
    public bool isInWater;
    public int enteredCount;

    public WheelLandingEffect wheelEffect;

    public void OnEnable() {
        enteredCount = 0;
        isGrounded = false;
        isInWater = false;
    }

    void OnTriggerEnter2D(Collider2D col) {
        // Water is checked first and returns early, so a water collider never changes the ground
        // count or isGrounded.
        if(col.gameObject.layer == LayerMask.NameToLayer("Water")) {
            isInWater = true;
            return;
        }

        if (groundCollisionMask.IsLayerInLayerMask(col.gameObject.layer)) {
            enteredCount++;
            isGrounded = true;
        }
        
    }

    void OnTriggerExit2D(Collider2D col) {
        if(col.gameObject.layer == LayerMask.NameToLayer("Water")) {
            isInWater = false;
            return;
        }

        if (groundCollisionMask.IsLayerInLayerMask(col.gameObject.layer) && isGrounded) {
            enteredCount--;
            // When the count reaches zero but the wheel-effect body is static, isGrounded stays
            // true and isGroundHit is left set.
            if (enteredCount == 0) {
                if (wheelEffect.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Static) {
                    return;
                }
                isGrounded = false;
                wheelEffect.isGroundHit = false;
            }
        }
    }
}

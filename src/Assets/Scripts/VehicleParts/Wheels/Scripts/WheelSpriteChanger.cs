/*
 * Swaps a wheel's sprite while keeping its physical size. It scales the object to fit the new art
 * and divides the collider radii by the same factor.
 */
using UnityEngine;

public class WheelSpriteChanger : MonoBehaviour {
    public SpriteRenderer wheelSR;
    public SpriteRenderer wheelMaskSR;

    public CircleCollider2D wheelCollider;
    public CircleCollider2D partialGroundedCollider;

    private float wheelColliderReference = -1f;
    private float partialColliderReference = -1f;
    private float scale = -1f;

    public void ChangeSprite(Sprite sprite) {
        // The first call caches the original scale and radii, with -1 marking values not yet read.
        // Later calls scale from these originals instead of compounding.
        if (Mathf.Approximately(scale, -1f)) {
            scale = this.transform.localScale.x;
        }

        if (wheelColliderReference < 0) {
            wheelColliderReference = wheelCollider.radius;
            partialColliderReference = partialGroundedCollider.radius;
        }
       
       
        //set new sprite
        wheelSR.sprite = sprite;
        wheelMaskSR.sprite = sprite;

        //get difference ration from reference sprite
        float wheelColliderSize = wheelColliderReference * 2;
        // Example: reference radius 0.5, so diameter 1, with a sprite 2 units wide gives 0.5. The
        // object is halved and the radius becomes 1 locally, so its world size is unchanged.
        wheelColliderSize = wheelColliderSize / sprite.bounds.size.x;

        //apply main wheel & wheel mask scale 
        transform.localScale = new Vector3(wheelColliderSize * scale, wheelColliderSize * scale, wheelColliderSize * scale);

        //set new collider radius
        wheelCollider.radius = wheelColliderReference / wheelColliderSize;
        partialGroundedCollider.radius = partialColliderReference / wheelColliderSize;
    }
}

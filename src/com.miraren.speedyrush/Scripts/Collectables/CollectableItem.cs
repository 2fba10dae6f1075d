using UnityEngine;

// Base of the in-level pickups: until it is collected the item hovers over the spot it was laid on.
public class CollectableItem : MonoBehaviour {

    public float hoverHeight;
    public float hoverSpeed;

    protected bool isCollected;
    private Vector3 layPosition;

    protected virtual void Start() {
        layPosition = transform.localPosition;
    }

    // True when the item is not yet taken, the collider is on one of the mask's layers and the run is on.
    protected bool IsTakenBy(Collider2D collider, LayerMask mask) {
        return !isCollected && mask.IsLayerInLayerMask(collider.gameObject.layer)
            && GameplayStateController.Instance.gameState == GameplayStateController.GameState.PLAYING;
    }

    protected void Update() {
        if (!isCollected) {
            transform.localPosition = layPosition + new Vector3(0f, Mathf.Sin(Time.time * hoverSpeed) * hoverHeight, 0f);
        }
    }
}

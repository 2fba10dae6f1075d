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

    protected void Update() {
        if (!isCollected) {
            transform.localPosition = layPosition + new Vector3(0f, Mathf.Sin(Time.time * hoverSpeed) * hoverHeight, 0f);
        }
    }
}

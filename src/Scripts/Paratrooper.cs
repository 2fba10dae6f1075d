/*
 * Lowers or raises the object's local y from its starting height toward endHeight over 90 seconds,
 * then jumps back and repeats.
 */
using UnityEngine;

public class Paratrooper : MonoBehaviour
{
    private float startHeight;
    public float endHeight;
    public Transform cameraTransform;
    public Vector3 position;
    private float accum;
    private readonly float animationDuration = 90f;

    // Use this for initialization
    private void Start()
    {
        this.startHeight = this.transform.localPosition.y;
    }

    // Update is called once per frame
    private void Update()
    {
        this.accum += Time.deltaTime;
        if (this.accum > animationDuration)
        {
            this.accum = 0;
        }

        this.position = this.transform.localPosition;
        // After 45 seconds the fraction is 0.5, so y sits halfway between the start and end
        // heights.
        this.position.y = Mathf.Lerp(this.startHeight, endHeight, accum / animationDuration);
        this.transform.localPosition = this.position;
    }
}

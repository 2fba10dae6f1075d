/*
 * Stretches this sprite each frame between a fixed top anchor and the wheel, so it reads as a
 * suspension strut.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Suspension : MonoBehaviour
{
    public Transform wheelTransform;

    public Vector2 offset;

    private Vector3 topConnectionPoint;
    private float originalHeight;
    
    private void Start()
    {
        originalHeight = GetComponent<SpriteRenderer>().bounds.size.y;
        // The top anchor is the sprite's starting centre plus half its height, stored in local
        // space and compared directly with the wheel's local y.
        topConnectionPoint.y = transform.localPosition.y + originalHeight / 2;
    }

    private void Update()
    {
        float currentHeight = topConnectionPoint.y - wheelTransform.localPosition.y;
        // For example, an original height of 2 and a current gap of 1.5 give a scale of 0.75, plus
        // offset.y.
        float scale = currentHeight / originalHeight + offset.y;
        
        transform.localScale = new Vector3(transform.localScale.x, scale, transform.localScale.z);
        transform.localPosition = new Vector3(transform.localPosition.x, wheelTransform.localPosition.y + currentHeight / 2, transform.localPosition.z);
    }
}

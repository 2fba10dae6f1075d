/*
 * Counts overlapping ground-layer triggers so that isGrounded stays true until the last one
 * leaves, for example after touching two ramps and leaving one.
 */
using UnityEngine;

public class GroundDetector : MonoBehaviour
{
    public LayerMask anyGroundSurface;
    public bool isGrounded;
    public int enteredCount;
    void OnTriggerEnter2D(Collider2D col)
    {
        if (anyGroundSurface.IsLayerInLayerMask(col.gameObject.layer))
        {
            enteredCount++;
            isGrounded = true; 
        }
    }
    void OnTriggerExit2D(Collider2D col)
    {
        if (anyGroundSurface.IsLayerInLayerMask(col.gameObject.layer))
        {
            enteredCount--;
            isGrounded = enteredCount > 0;
        } 
    }
}

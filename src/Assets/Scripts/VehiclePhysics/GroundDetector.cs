using UnityEngine;

public class GroundDetector : MonoBehaviour
{
    public LayerMask anyGroundSurface;
    public bool isGrounded;
    void OnTriggerEnter2D(Collider2D col)
    {
        if (anyGroundSurface.IsLayerInLayerMask(col.gameObject.layer))
        {
            isGrounded = true; 
        }
    }
    void OnTriggerExit2D(Collider2D col)
    {
        if (anyGroundSurface.IsLayerInLayerMask(col.gameObject.layer))
        {
            isGrounded = false;
        } 
    }
}

/*
 * Destroys the hat's joint once the hat collides with any layer whose bit is set in the rider's
 * ground mask.
 */
using UnityEngine;

public class PlayerHatController : MonoBehaviour
{
    public PlayerController controller;
    public Joint2D connectionJoint;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(controller.groundCollisionMask == (controller.groundCollisionMask | (1 << collision.gameObject.layer)))
        {
            Destroy(connectionJoint);
        }
    }
}

/*
 * Reports ground contact from a player body part to its controller.
 */
using UnityEngine;

public class PlayerCollisionDetection : MonoBehaviour
{
    public bool isHead;

    public PlayerController controller;

    #region Collision

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // OR-ing in the layer's bit leaves the mask unchanged only when that layer is already in
        // groundCollisionMask.
        if (this.controller.groundCollisionMask == (this.controller.groundCollisionMask | (1 << collision.gameObject.layer)))
        {
            this.controller.PlayerHitGround(isHead);
            return;
        }
    }

    #endregion
}

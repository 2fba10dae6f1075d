/*
 * Draws one body-part sprite of the rider. It sorts itself just under its parent renderer, can be
 * raised a fixed amount when it is a prop or a bottom, hides itself when given no sprite, and
 * copies its sprite onto its water-mask child.
 */
using UnityEngine;
using System;

public class PlayerCostumePiece : MonoBehaviour
{
    public enum Piece
    {
        HAT, HEAD, TORSO, SHOULDER, FOREARM_FRONT, FOREARM_BACK, BOTTOM, THIGH, SHIN, FOOT, PROP
    }

    public Piece piece;

    private int sortingOrder;

    private void Awake()
    {
        if (transform.parent.GetComponent<SpriteRenderer>() != null)
        {
            // The base order is one below the parent's, so by default the piece draws behind it.
            // Without a parent SpriteRenderer the base stays 0.
            sortingOrder = transform.parent.GetComponent<SpriteRenderer>().sortingOrder - 1;
        }
    }

    public void Initialize(Sprite sprite, bool shouldUpdateWaterMask, bool setSpriteAbove)
    {
        // The raise amounts are 2 for props, 5 for bottoms and 0 for every other piece. For
        // example, a parent at order 10 gives a bottom drawn above at order 14.
        int offset = 0;
        if (piece == Piece.PROP)
        {
            offset = 2;
        }
        else if (piece == Piece.BOTTOM)
        {
            offset = 5;
        }

        if (setSpriteAbove)
        {
            this.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder + offset;
        }
        else
        {
            this.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
        }
        Initialize(sprite, shouldUpdateWaterMask);
    }

    public void Initialize(Sprite sprite, bool shouldUpdateWaterMask)
    {
        if(sprite == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
        GetComponent<SpriteRenderer>().sprite = sprite;

        if (shouldUpdateWaterMask)
        {
            UpdateWaterMask(sprite);
        }
    }

    private void UpdateWaterMask(Sprite sprite)
    {
        foreach (Transform child in transform)
        {
            // Only a child named exactly after this object followed by " Water Mask" gets the
            // sprite.
            if (child.gameObject.name.Equals(gameObject.name + " Water Mask"))
            {
                child.GetComponent<SpriteRenderer>().sprite = sprite;
            }
        }
    }
}

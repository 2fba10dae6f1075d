/*
 * Routes costume sprites to the matching parts of a driver rig. Each Update method takes the
 * sprites of one costume slot, finds the PlayerCostumePiece for each body part by its Piece value,
 * and hands it its sprite with the water-mask flag. The top and bottom slots each feed four
 * pieces. Only the bottom and prop pieces take an extra flag: skirt for the bottom, hand cover for
 * the prop.
 */
using System;
using UnityEngine;

// Dresses a driver rig, the preview on the costume screen or the driver in a level: one
// PlayerCostumePiece for each part of the body.
public class CustomizationPlayerController : MonoBehaviour
{
    public PlayerCostumePiece[] pieces;

    public void UpdateCostumeHat(Sprite hat, bool shouldUpdateWaterMask)
    {
        GetPiece(PlayerCostumePiece.Piece.HAT).Initialize(hat, shouldUpdateWaterMask);
    }

    public void UpdateCostumeHead(Sprite head, bool shouldUpdateWaterMask)
    {
        GetPiece(PlayerCostumePiece.Piece.HEAD).Initialize(head, shouldUpdateWaterMask);
    }

    public void UpdateCostumeTop(Sprite torso, Sprite shoulder, Sprite forearmFront, Sprite forearmBack, bool shouldUpdateWaterMask)
    {
        GetPiece(PlayerCostumePiece.Piece.TORSO).Initialize(torso, shouldUpdateWaterMask);
        GetPiece(PlayerCostumePiece.Piece.SHOULDER).Initialize(shoulder, shouldUpdateWaterMask);
        GetPiece(PlayerCostumePiece.Piece.FOREARM_FRONT).Initialize(forearmFront, shouldUpdateWaterMask);
        GetPiece(PlayerCostumePiece.Piece.FOREARM_BACK).Initialize(forearmBack, shouldUpdateWaterMask);
    }

    public void UpdateCostumeBottom(Sprite bottom, Sprite thigh, Sprite shin, Sprite foot, bool shouldUpdateWaterMask, bool isSkirt)
    {
        GetPiece(PlayerCostumePiece.Piece.BOTTOM).Initialize(bottom, shouldUpdateWaterMask, isSkirt);
        GetPiece(PlayerCostumePiece.Piece.THIGH).Initialize(thigh, shouldUpdateWaterMask);
        GetPiece(PlayerCostumePiece.Piece.SHIN).Initialize(shin, shouldUpdateWaterMask);
        GetPiece(PlayerCostumePiece.Piece.FOOT).Initialize(foot, shouldUpdateWaterMask);
    }

    public void UpdateCostumeProp(Sprite prop, bool shouldUpdateWaterMask, bool coverHand)
    {
        GetPiece(PlayerCostumePiece.Piece.PROP).Initialize(prop, shouldUpdateWaterMask, coverHand);
    }

    private PlayerCostumePiece GetPiece(PlayerCostumePiece.Piece piece)
    {
        // Array.Find returns the first piece whose Piece matches, or null when none does, so every
        // Piece these methods ask for must be in pieces. Any duplicate after the first is never
        // dressed.
        return Array.Find(pieces, p => p.piece == piece);
    }
}

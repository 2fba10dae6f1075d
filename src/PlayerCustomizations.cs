/*
 * Holds the five equipped costume tags (hat, head, top, bottom, prop) and resolves them to sprites
 * and flags from the costumes array. Other scripts reach it through an instance found lazily on
 * the GameStateManager-tagged object. The tags are copied from saved preferences on enable and
 * whenever RefreshCosmetics or UpdateEquipment runs, so preferences saved later show here only
 * after one of those calls. Every lookup compares a tag with each costume's tag in turn and takes
 * the first match.
 */
using UnityEngine;
using Facebook.Unity;
using System;

public class PlayerCustomizations : MonoBehaviour
{
    private static PlayerCustomizations _instance;
    public static PlayerCustomizations Instance
    {
        get
        {
            // The instance is found by tag on first access and then cached. If the tagged object
            // lacks this component, the result is null and the search runs again on the next
            // access.
            if (_instance == null)
            {
				_instance = GameObject.FindGameObjectWithTag("GameStateManager").GetComponent<PlayerCustomizations>();
            }

            return _instance;
        }
    }

    public static readonly string defaultCostumeName = "default_male";

    public string hatCostume;
    public string headCostume;
    public string topCostume;
    public string bottomCostume;
    public string propCostume;

    /// <summary>
    /// When this is set, the tags entered in the inspector are kept on enable instead of being
    /// replaced by the saved ones.
    /// </summary>
    public bool isTestingSelected;
    /// <summary>
    /// When this is set, enabling this object writes unlock flags for all five parts of every
    /// costume into preferences.
    /// </summary>
    public bool isTestingUnlockAllCostumes;

    public PlayerCostumeSetting[] costumes;

    /// <summary>
    /// Rereads all five tags from preferences, exactly as UpdateEquipment does.
    /// </summary>
    public void RefreshCosmetics()
    {
        hatCostume = GamePreferences.Instance.GetCostumeHat();
        headCostume = GamePreferences.Instance.GetCostumeHead();
        topCostume = GamePreferences.Instance.GetCostumeTop();
        bottomCostume = GamePreferences.Instance.GetCostumeBottom();
        propCostume = GamePreferences.Instance.GetCostumeProp();
    }

    public void OnEnable()
    {
        if(!isTestingSelected)
        {
            hatCostume = GamePreferences.Instance.GetCostumeHat();
            headCostume = GamePreferences.Instance.GetCostumeHead();
            topCostume = GamePreferences.Instance.GetCostumeTop();
            bottomCostume = GamePreferences.Instance.GetCostumeBottom();
            propCostume = GamePreferences.Instance.GetCostumeProp();
        }

        if(isTestingUnlockAllCostumes)
        {
            UnlockAll();
        }
    }

    private void UnlockAll()
    {
        foreach(PlayerCostumeSetting setting in costumes)
        {
            GamePreferences.Instance.SetCostumePartUnlocked(setting._CostumeTag, CostumeHat.costumePart);
            GamePreferences.Instance.SetCostumePartUnlocked(setting._CostumeTag, CostumeHead.costumePart);
            GamePreferences.Instance.SetCostumePartUnlocked(setting._CostumeTag, CostumeTop.costumePart);
            GamePreferences.Instance.SetCostumePartUnlocked(setting._CostumeTag, CostumeBottom.costumePart);
            GamePreferences.Instance.SetCostumePartUnlocked(setting._CostumeTag, CostumeProp.costumePart);
        }
    }

    public void UpdateEquipment()
    {
        hatCostume = GamePreferences.Instance.GetCostumeHat();
        headCostume = GamePreferences.Instance.GetCostumeHead();
        topCostume = GamePreferences.Instance.GetCostumeTop();
        bottomCostume = GamePreferences.Instance.GetCostumeBottom();
        propCostume = GamePreferences.Instance.GetCostumeProp();
    }

    public bool GetEquipedPropShouldCoverHand()
    {
        // A null or empty prop tag, or one that matches no costume, reads as false.
        if (string.IsNullOrEmpty(propCostume))
        {
            return false;
        }

        foreach (PlayerCostumeSetting costume in costumes)
        {
            if (costume._CostumeTag.Equals(propCostume))
            {
                return costume._ShouldPropCoverHand;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same lookup as the prop flag, but returns the skirt flag of the equipped bottom.
    /// </summary>
    public bool GetEquipedBottomIsSkirt()
    {
        if (string.IsNullOrEmpty(bottomCostume))
        {
            return false;
        }

        foreach (PlayerCostumeSetting costume in costumes)
        {
            if (costume._CostumeTag.Equals(bottomCostume))
            {
                return costume._IsBottomSkirt;
            }
        }

        return false;
    }

    /// <summary>
    /// Several pieces share one slot tag. Torso, shoulder and both forearms read the top tag, and
    /// bottom, thigh, shin and foot read the bottom tag, so one top costume supplies four sprites.
    /// </summary>
    public Sprite GetEquipedPiece(PlayerCostumePiece.Piece piece)
    {
        // The tag starts empty so that a piece outside the listed cases yields null below.
        string currCostumeTag = string.Empty;
        switch(piece)
        {
            case PlayerCostumePiece.Piece.HAT:
                currCostumeTag = this.hatCostume;
                break;
            case PlayerCostumePiece.Piece.HEAD:
                currCostumeTag = this.headCostume;
                break;
            case PlayerCostumePiece.Piece.TORSO:
                currCostumeTag = this.topCostume;
                break;
            case PlayerCostumePiece.Piece.SHOULDER:
                currCostumeTag = this.topCostume;
                break;
            case PlayerCostumePiece.Piece.FOREARM_FRONT:
                currCostumeTag = this.topCostume;
                break;
            case PlayerCostumePiece.Piece.FOREARM_BACK:
                currCostumeTag = this.topCostume;
                break;
            case PlayerCostumePiece.Piece.BOTTOM:
                currCostumeTag = this.bottomCostume;
                break;
            case PlayerCostumePiece.Piece.THIGH:
                currCostumeTag = this.bottomCostume;
                break;
            case PlayerCostumePiece.Piece.SHIN:
                currCostumeTag = this.bottomCostume;
                break;
            case PlayerCostumePiece.Piece.FOOT:
                currCostumeTag = this.bottomCostume;
                break;
            case PlayerCostumePiece.Piece.PROP:
                currCostumeTag = this.propCostume;
                break;
        }
        
        return GetCostumePieceByTag(currCostumeTag, piece);
    }

    private Sprite GetCostumePieceByTag(string costumeTag, PlayerCostumePiece.Piece piece)
    {
        if (string.IsNullOrEmpty(costumeTag))
        {
            return null;
        }

        // The first costume whose tag matches wins. If none matches, for example a saved tag that
        // no entry carries, the result is null, which ChangeCostume in PlayerController counts as
        // an empty slot.
        foreach(PlayerCostumeSetting costume in costumes)
        {
            if (costume._CostumeTag.Equals(costumeTag))
            {
                switch (piece)
                {
                    case PlayerCostumePiece.Piece.HAT:
                        return costume._Hat;
                    case PlayerCostumePiece.Piece.HEAD:
                        return costume._Head;
                    case PlayerCostumePiece.Piece.TORSO:
                        return costume._Torso;
                    case PlayerCostumePiece.Piece.SHOULDER:
                        return costume._Shoulder;
                    case PlayerCostumePiece.Piece.FOREARM_FRONT:
                        return costume._ForearmFront;
                    case PlayerCostumePiece.Piece.FOREARM_BACK:
                        return costume._ForearmBack;
                    case PlayerCostumePiece.Piece.BOTTOM:
                        return costume._Bottom;
                    case PlayerCostumePiece.Piece.THIGH:
                        return costume._Thigh;
                    case PlayerCostumePiece.Piece.SHIN:
                        return costume._Shin;
                    case PlayerCostumePiece.Piece.FOOT:
                        return costume._Foot;
                    case PlayerCostumePiece.Piece.PROP:
                        return costume._Prop;
                }
            }
        }
        
        return null;
    }
}

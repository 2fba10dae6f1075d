/*
 * Fills one costume card. Every part slot shows the same costume over one rarity backing, each
 * slot is marked if this costume is the saved choice for that slot, and the costume's localized
 * name appears on both faces.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class PlayerCostumeInstance : MonoBehaviour
{
    public Sprite defaultBack;
    public Sprite commonBack;
    public Sprite rareBack;
    public Sprite achivementsBack;
    public Sprite legendaryBack;
    public Sprite premiumBack;

    public CostumeHat hat;
    public CostumeHead head;
    public CostumeTop top;
    public CostumeBottom bottom;
    public CostumeProp prop;
    public TextMeshProUGUI nameFront;
    public TextMeshProUGUI nameBack;
    private PlayerCostumeSetting costume;

    [HideInInspector]
    public CostumeListManager costumeListManager;

    /// <summary>
    /// Each part gets index 0 and no selector, with this card as its owner. Its selected flag is
    /// true when the saved tag for that slot equals this costume's tag. For example, if the saved
    /// hat tag matches but the saved top tag does not, only the hat is marked.
    /// </summary>
    public void Initialize(CostumeListManager costumeListManager, PlayerCostumeSetting costume)
    {
        this.costumeListManager = costumeListManager;
        this.costume = costume;
        Sprite rarityBack = GetRarityBack();

        hat.Initialize(0, null, this, costume, rarityBack, GamePreferences.Instance.GetCostumeHat().Equals(costume._CostumeTag));
        head.Initialize(0, null, this, costume, rarityBack, GamePreferences.Instance.GetCostumeHead().Equals(costume._CostumeTag));
        top.Initialize(0, null, this, costume, rarityBack, GamePreferences.Instance.GetCostumeTop().Equals(costume._CostumeTag));
        bottom.Initialize(0, null, this, costume, rarityBack, GamePreferences.Instance.GetCostumeBottom().Equals(costume._CostumeTag));
        prop.Initialize(0, null, this, costume, rarityBack, GamePreferences.Instance.GetCostumeProp().Equals(costume._CostumeTag));
        // The name is looked up under the key costume_ followed by the tag, and the back face
        // copies the front text.
        nameFront.text = LocalizationService.Instance.GetTextByKey("costume_" + costume._CostumeTag);
        nameBack.text = nameFront.text;
    }

    private Sprite GetRarityBack()
    {
        switch(costume._CostumeRarity)
        {
            case ItemRarity.DEFAULT:
                return defaultBack;
            case ItemRarity.COMMON:
                return commonBack;
            case ItemRarity.RARE:
                return rareBack;
            case ItemRarity.ACHIEVEMENTS:
                return achivementsBack;
            case ItemRarity.LEGENDARY:
                return legendaryBack;
            case ItemRarity.PREMIUM:
                return premiumBack;
            // Any rarity outside the listed cases falls back to the default backing.
            default:
                return defaultBack;
        }
    }
}

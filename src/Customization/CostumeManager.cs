/*
 * Holds the hat, head, top, bottom and prop chosen on the selector page and shows each choice on
 * the preview player. Initialize hands this manager and the player to the five selectors, then
 * clears hat and prop if nothing is held, so the preview shows neither. Each OnCostume...Selected
 * call deselects the item held for that slot before storing the new one and sending its sprites to
 * the player, so only one item per slot is marked selected. CommitChangesOnExit writes the held
 * costume tags to GamePreferences and then asks PlayerCustomizations to update equipment.
 */
using UnityEngine;

public class CostumeManager : MonoBehaviour
{

    // the currently selected stuff
    public CostumeHat selectedHat;
    public CostumeHead selectedHead;
    public CostumeTop selectedTop;

    public CostumeBottom selectedBottom;
    public CostumeProp selectedProp;


    // the corresponding backgrounds for each rarity
    public Sprite defaultBack;
    public Sprite commonBack;
    public Sprite rareBack;
    public Sprite legendaryBack;
    public Sprite premiumBack;
    public Sprite achivementsBack;
    // the managers taking care of the hats, heads and bottoms options.

    public HatSelector hatSelector;

    public PropSelector propSelector;
    public HeadSelector headSelector;
    public TopSelector topSelector;
    public BottomSelector bottomSelector;


    // the player.
    public CustomizationPlayerController player;

    void Start()
    {

    }


    /// <summary>
    /// Copies a selection made on the list page into the five selectors, one part per selector;
    /// each selector decides how to show it.
    /// </summary>
    public void UpdateSelection(CostumeHat hat, CostumeHead head, CostumeTop top, CostumeBottom bottom, CostumeProp prop)
    {
        hatSelector.UpdateSelected(hat);
        headSelector.UpdateSelected(head);
        topSelector.UpdateSelected(top);
        bottomSelector.UpdateSelected(bottom);
        propSelector.UpdateSelected(prop);
    }


    /// <summary>
    /// The check runs after all five selectors are set up, so it sees any selection they made
    /// during their own setup.
    /// </summary>
    public void Initialize()
    {

        // give every manager it's customization item manager.
        hatSelector.Initialize(this, player);

        propSelector.Initialize(this, player);
        headSelector.Initialize(this, player);
        topSelector.Initialize(this, player);
        bottomSelector.Initialize(this, player);
        ValidateInitializedEquipment();
    }
    
    /// <summary>
    /// Hat and prop are the slots that may stay empty. When nothing is held, the deselect handlers
    /// are called with null so the player is drawn without them. Head, top and bottom are not reset
    /// here.
    /// </summary>
    private void ValidateInitializedEquipment()
    {
        if (selectedHat == null)
        {
            OnCostumeHatDeselected(null);
        }
        if (selectedProp == null)
        {
            OnCostumePropDeselected(null);
        }
    }

    /// <summary>
    /// Any rarity value not listed falls back to defaultBack, the same sprite used for DEFAULT.
    /// </summary>
    public Sprite GetRarityBack(PlayerCostumeSetting costume)
    {
        switch (costume._CostumeRarity)
        {
            case ItemRarity.DEFAULT:
                return defaultBack;
            case ItemRarity.COMMON:
                return commonBack;
            case ItemRarity.RARE:
                return rareBack;
            case ItemRarity.LEGENDARY:
                return legendaryBack;
            case ItemRarity.PREMIUM:
                return premiumBack;
            case ItemRarity.ACHIEVEMENTS:
                return achivementsBack;
            default:
                return defaultBack;
        }
    }

    /// <summary>
    /// hat must not be null, since its costume is read. If the held hat is passed again, it is
    /// deselected first and then stored again.
    /// </summary>
    public void OnCostumeHatSelected(CostumeHat hat)
    {
        if (selectedHat)
        {
            selectedHat.OnDeselected();
        }
        selectedHat = hat;
        player.UpdateCostumeHat(hat.costume._Hat, false);
    }

    /// <summary>
    /// The argument is not read, so calling with null works; ValidateInitializedEquipment relies on
    /// that.
    /// </summary>
    public void OnCostumeHatDeselected(CostumeHat hat)
    {
        if (selectedHat)
        {
            selectedHat.OnDeselected();
        }
        selectedHat = null;
        player.UpdateCostumeHat(null, false);
    }

    public void OnCostumeHeadSelected(CostumeHead head)
    {
        if (selectedHead)
            selectedHead.OnDeselected();
        selectedHead = head;
        player.UpdateCostumeHead(head.costume._Head, false);

    }

    public void OnCostumeTopSelected(CostumeTop top)
    {
        if (selectedTop)
        {
            selectedTop.OnDeselected();

        }
        selectedTop = top;
        // Sends all four top sprites to the player, including the back forearm, which has no Image
        // on the top item.
        player.UpdateCostumeTop(top.costume._Torso, top.costume._Shoulder, top.costume._ForearmFront, top.costume._ForearmBack, false);
    }

    public void OnCostumeBottomSelected(CostumeBottom bottom)
    {
        if (selectedBottom)
        {
            selectedBottom.OnDeselected();

        }
        selectedBottom = bottom;
        // The skirt flag from the costume is passed along with the four leg sprites.
        player.UpdateCostumeBottom(bottom.costume._Bottom, bottom.costume._Thigh, bottom.costume._Shin, bottom.costume._Foot, false, bottom.costume._IsBottomSkirt);
    }

    public void OnCostumePropSelected(CostumeProp prop)
    {
        if (selectedProp)
        {
            selectedProp.OnDeselected();

        }
        selectedProp = prop;
        // The costume's flag for whether the prop covers the hand goes to the player; clearing the
        // prop passes false.
        player.UpdateCostumeProp(prop.costume._Prop, false, prop.costume._ShouldPropCoverHand);
    }

    public void OnCostumePropDeselected(CostumeProp prop)
    {
        if (selectedProp)
        {
            selectedProp.OnDeselected();

        }
        selectedProp = null;
        player.UpdateCostumeProp(null, false, false);
    }

    /// <summary>
    /// Empty hat and prop are saved as the string "null". An empty head, top or bottom writes
    /// nothing and keeps the earlier saved value. UpdateEquipment runs last, so it reads the values
    /// just written.
    /// </summary>
    public void CommitChangesOnExit()
    {
        if (selectedHat == null) GamePreferences.Instance.SetCostumeHat("null");
        else GamePreferences.Instance.SetCostumeHat(selectedHat.costume._CostumeTag);

        if (selectedHead != null)
            GamePreferences.Instance.SetCostumeHead(selectedHead.costume._CostumeTag);

        if (selectedTop != null)
            GamePreferences.Instance.SetCostumeTop(selectedTop.costume._CostumeTag);

        if (selectedBottom != null)
            GamePreferences.Instance.SetCostumeBottom(selectedBottom.costume._CostumeTag);

        if (selectedProp == null) GamePreferences.Instance.SetCostumeProp("null");
        else GamePreferences.Instance.SetCostumeProp(selectedProp.costume._CostumeTag);

        PlayerCustomizations.Instance.UpdateEquipment();
    }
}

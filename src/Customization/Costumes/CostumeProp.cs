using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One prop tile. It works either inside a selector (costumeInstance unset) or inside a costume row
/// on the list page (costumeInstance set).
/// </summary>
public class CostumeProp : CustomizationItem
{

    // if the prop costume has been unlocked.
    public bool isUnlocked;

    // if the prop costume has been selected.
    private bool isSelected;

    // sprites to show.
    public Image prop;
    // the mini costume instance this costume is a part of.
    [HideInInspector]
    public PlayerCostumeInstance costumeInstance;
    // the prop data
    [HideInInspector]
    public PlayerCostumeSetting costume;

    // the prop manager
    private PropSelector propSelector;

    // the index in the prop selector.
    public int index;
    public static readonly string costumePart = "prop";

    /// <summary>
    /// The selected state comes from the saved prop tag, not from the isSelected argument.
    /// </summary>
    public void Initialize(int index, PropSelector propSelector, PlayerCostumeInstance costumeInstance, PlayerCostumeSetting costume, Sprite back, bool isSelected)
    {
        this.index = index;
        this.propSelector = propSelector;
        this.costume = costume;
        this.costumeInstance = costumeInstance;
        base.Initialize(back);



        // get the new prop.

        prop.sprite = costume._Prop;

        // the default is unlocked.
        if (costume._CostumeRarity == ItemRarity.DEFAULT) isUnlocked = true;
        else isUnlocked = GamePreferences.Instance.IsCostumePartUnlocked(costume, costumePart);

        // unlocked means to show the costume and allow it to be selected.
        if (isUnlocked)
        {
            SetItemUnlocked();
            prop.color = Color.white;
        }
        else // locked means the costume part is gray and their background is to show their rarity.
        {
            SetItemLocked();
            prop.color = Color.black;
        }

        // if the costume is already selected show it that way.
        isSelected = GamePreferences.Instance.GetCostumeProp().Equals(costume._CostumeTag);
        // SetSelected also notifies the owning manager, which deselects the previously selected
        // prop.
        if (isSelected)
        {
            OnItemSelected();
            SetSelected();
        }
        else
        {
            OnItemDeselected();
        }

        // if there is no costume, deactivate the image.
        if (costume._Prop == null)
        {
            // Child 0 is expected to hold the image. This runs after selection, so a costume with
            // no prop can still be marked selected.
            transform.GetChild(0).gameObject.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// On the list page an empty prop is not passed to the list manager, but the tile still shows
    /// as selected.
    /// </summary>
    public void SetSelected()
    {
        if (costumeInstance)
        {
            if (costume._Prop != null)
            {
                costumeInstance.costumeListManager.OnCostumePropSelected(this);
            }
        }
        else
        {
            propSelector.OnItemPressed(index);
            propSelector.costumeManager.OnCostumePropSelected(this);
        }
        isSelected = true;
        OnItemSelected();
    }

    /// <summary>
    /// Locked props only play the click. Pressing an already selected prop clears it only on the
    /// list page; in a selector it does nothing.
    /// </summary>
    public void OnButtonPressed()
    {
        AudioController.instance.PlayButtonClick();
        if (isUnlocked)
        {
            if (!isSelected)
            {
                isSelected = true;
                OnItemSelected();
                if (costumeInstance)
                {
                    costumeInstance.costumeListManager.OnCostumePropSelected(this);
                }
                else
                {
                    propSelector.OnItemPressed(index);
                    propSelector.costumeManager.OnCostumePropSelected(this);
                    AudioController.instance.PlayPageSwoosh();
                }
            }
            else
                if (costumeInstance)
            {
                OnItemDeselected();
                isSelected = false;
                costumeInstance.costumeListManager.OnCostumePropDeselected(this);
            }
        }


    }


    /// <summary>
    /// This changes only the tile's own state; the manager calls it and updates its own fields
    /// itself.
    /// </summary>
    public void OnDeselected()
    {
        isSelected = false;
        OnItemDeselected();
    }





}

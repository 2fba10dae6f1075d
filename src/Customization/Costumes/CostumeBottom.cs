using UnityEngine;
using UnityEngine.UI;

// The bottom (pants, legs, feet) costume tile; a bottom cannot be set to "none".
public class CostumeBottom : CustomizationItem
{

    // if the bottom costume has been unlocked.
    private bool isUnlocked;

    // if the bottom costume has been selected.
    private bool isSelected;

    // sprites to show.
    public Image bottom, thigh, shin, foot;

    // the index in the bottom selector.
    public int index;

    // the costume bottom manager.
    private BottomSelector bottomSelector;

    // the mini costume instance this costume is a part of.
    [HideInInspector]
    public PlayerCostumeInstance costumeInstance;

    // the bottom costume.
    [HideInInspector]
    public PlayerCostumeSetting costume;
    public static readonly string costumePart = "bottom";

    public void Initialize(int index, BottomSelector bottomSelector, PlayerCostumeInstance costumeInstance, PlayerCostumeSetting costume, Sprite back, bool isSelected)
    {
        this.costume = costume;
        this.index = index;
        this.bottomSelector = bottomSelector;
        this.costumeInstance = costumeInstance;
        base.Initialize(back);

        // change the costume bottom parts
        bottom.sprite = costume._Bottom;
        thigh.sprite = costume._Thigh;
        shin.sprite = costume._Shin;
        foot.sprite = costume._Foot;

        // the default is unlocked.
        if (costume._CostumeRarity == ItemRarity.DEFAULT) isUnlocked = true;
        else isUnlocked = GamePreferences.Instance.IsCostumePartUnlocked(costume, costumePart);

        // unlocked means to show the costume and allow it to be selected.
        if (isUnlocked)
        {
            SetItemUnlocked();
            bottom.color = Color.white;
            thigh.color = Color.white;
            shin.color = Color.white;
            foot.color = Color.white;
        }
        else // locked means the costume part is gray and their background is to show their rarity.
        {
            SetItemLocked();
            bottom.color = Color.black;
            thigh.color = Color.black;
            shin.color = Color.black;
            foot.color = Color.black;
        }

        // if the costume is already selected show it that way.
        this.isSelected = isSelected;
        if (isSelected)
        {
            SetSelected();
        }
        else
        {
            OnItemDeselected();
        }

        // if there is no costume, deactivate the image.
        if (costume._Bottom == null || costume._Thigh == null || costume._Shin == null || costume._Foot == null)
        {
            transform.GetChild(0).gameObject.SetActive(false);
            return;
        }
    }

    public void SetSelected()
    {
        if (costumeInstance)
        {
            if (costume._Bottom != null || costume._Thigh != null || costume._Shin != null || costume._Foot != null)
            {
                costumeInstance.costumeListManager.OnCostumeBottomSelected(this);
            }
        }
        else
        {
            bottomSelector.costumeManager.OnCostumeBottomSelected(this);
            bottomSelector.OnItemPressed(index);
        }
        // marked after the managers, which deselect the previous choice (maybe this very tile).
        isSelected = true;
        OnItemSelected();
    }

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
                    costumeInstance.costumeListManager.OnCostumeBottomSelected(this);
                }
                else
                {
                    bottomSelector.costumeManager.OnCostumeBottomSelected(this);
                    bottomSelector.OnItemPressed(index);
                }
            }
        }
    }

    public void OnDeselected()
    {
        isSelected = false;
        OnItemDeselected();
    }
}

using UnityEngine;
using UnityEngine.UI;

// The head costume tile; a head cannot be set to "none".
public class CostumeHead : CustomizationItem
{

    // if the head costume has been unlocked.
    private bool isUnlocked;

    // if the head costume has been selected.
    private bool isSelected;

    // sprites to show.
    public Image head;

    // the index in the head selector.
    public int index;

    // the costume head manager.
    private HeadSelector headSelector;

    // the mini costume instance this costume is a part of.
    [HideInInspector]
    public PlayerCostumeInstance costumeInstance;

    // the head costume.
    [HideInInspector]
    public PlayerCostumeSetting costume;
    public static readonly string costumePart = "head";

    public void Initialize(int index, HeadSelector headSelector, PlayerCostumeInstance costumeInstance, PlayerCostumeSetting costume, Sprite back, bool isSelected)
    {
        this.costume = costume;
        this.index = index;
        this.headSelector = headSelector;
        this.costumeInstance = costumeInstance;
        base.Initialize(back);

        // change the costume head
        head.sprite = costume._Head;

        // the default is unlocked.
        if (costume._CostumeRarity == ItemRarity.DEFAULT) isUnlocked = true;
        else isUnlocked = GamePreferences.Instance.IsCostumePartUnlocked(costume, costumePart);

        // unlocked means to show the costume and allow it to be selected.
        if (isUnlocked)
        {
            SetItemUnlocked();
            head.color = Color.white;
        }
        else // locked means the costume part is gray and their background is to show their rarity.
        {
            SetItemLocked();
            head.color = Color.black;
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
        if (costume._Head == null)
        {
            transform.GetChild(0).gameObject.SetActive(false);
            return;
        }
    }

    public void SetSelected()
    {
        if (costumeInstance)
        {
            if (costume._Head != null)
            {
                costumeInstance.costumeListManager.OnCostumeHeadSelected(this);
            }
        }
        else
        {
            headSelector.costumeManager.OnCostumeHeadSelected(this);
            headSelector.OnItemPressed(index);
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
                    costumeInstance.costumeListManager.OnCostumeHeadSelected(this);
                }
                else
                {
                    headSelector.costumeManager.OnCostumeHeadSelected(this);
                    headSelector.OnItemPressed(index);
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

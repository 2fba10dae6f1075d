using UnityEngine;
using UnityEngine.UI;

// The hat costume tile; the hat is optional, so index 0 of the carousel is the EmptyHat tile.
public class CostumeHat : CustomizationItem
{

    // if the hat costume has been unlocked.
    public bool isUnlocked;

    // if the hat costume has been selected.
    private bool isSelected;

    // sprites to show.
    public Image hat;
    // the mini costume instance this costume is a part of.
    [HideInInspector]
    public PlayerCostumeInstance costumeInstance;
    // the hat data
    [HideInInspector]
    public PlayerCostumeSetting costume;

    // the hat manager
    private HatSelector hatSelector;

    // the index in the hat selector.
    public int index;
    public static readonly string costumePart = "hat";

    public void Initialize(int index, HatSelector hatSelector, PlayerCostumeInstance costumeInstance, PlayerCostumeSetting costume, Sprite back, bool isSelected)
    {
        this.index = index;
        this.hatSelector = hatSelector;
        this.costume = costume;
        this.costumeInstance = costumeInstance;
        base.Initialize(back);

        // get the new hat.
        hat.sprite = costume._Hat;

        // the default is unlocked.
        if (costume._CostumeRarity == ItemRarity.DEFAULT) isUnlocked = true;
        else isUnlocked = GamePreferences.Instance.IsCostumePartUnlocked(costume, costumePart);

        // unlocked means to show the costume and allow it to be selected.
        if (isUnlocked)
        {
            SetItemUnlocked();
            hat.color = Color.white;
        }
        else // locked means the costume part is gray and their background is to show their rarity.
        {
            SetItemLocked();
            hat.color = Color.black;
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
        if (costume._Hat == null)
        {
            transform.GetChild(0).gameObject.SetActive(false);
            return;
        }
    }

    public void SetSelected()
    {
        if (costumeInstance)
        {
            if (costume._Hat != null)
            {
                costumeInstance.costumeListManager.OnCostumeHatSelected(this);
            }
        }
        else
        {
            // the selector un-highlights the empty tile only while no hat is selected, so it goes first.
            hatSelector.OnItemPressed(index);
            hatSelector.costumeManager.OnCostumeHatSelected(this);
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
                    costumeInstance.costumeListManager.OnCostumeHatSelected(this);
                }
                else
                {
                    hatSelector.OnItemPressed(index);
                    hatSelector.costumeManager.OnCostumeHatSelected(this);
                    AudioController.instance.PlayPageSwoosh();
                }
            }
            else if (costumeInstance)
            {
                OnItemDeselected();
                isSelected = false;
                costumeInstance.costumeListManager.OnCostumeHatDeselected(this);
            }
        }
    }

    public void OnDeselected()
    {
        isSelected = false;
        OnItemDeselected();
    }
}

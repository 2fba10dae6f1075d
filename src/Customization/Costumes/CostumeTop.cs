using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One top tile, used either in a selector or inside a costume row on the list page. A selected top
/// can be replaced but never cleared by pressing it.
/// </summary>
public class CostumeTop : CustomizationItem
{

    // if the top costume has been unlocked.
    private bool isUnlocked;

    // if the top costume has been selected.
    private bool isSelected;

    // sprites to show.
    public Image torso, shoulder, frontArm;

    // the index in the top selector.
    public int index;

    // the costume top manager.
    private TopSelector topSelector;

    // the mini costume instance this costume is a part of.
    [HideInInspector]
    public PlayerCostumeInstance costumeInstance;

    // the top costume.
    [HideInInspector]
    public PlayerCostumeSetting costume;
    public static readonly string costumePart = "top";

    /// <summary>
    /// Unlike the prop tile, this uses the isSelected argument rather than reading preferences.
    /// </summary>
    public void Initialize(int index, TopSelector topSelector, PlayerCostumeInstance costumeInstance, PlayerCostumeSetting costume, Sprite back, bool isSelected)
    {
        this.costume = costume;
        this.index = index;
        this.topSelector = topSelector;
        this.costumeInstance = costumeInstance;
        base.Initialize(back);


        // change the costume top parts
        torso.sprite = costume._Torso;
        shoulder.sprite = costume._Shoulder;
        frontArm.sprite = costume._ForearmFront;


        // the default is unlocked.
        if (costume._CostumeRarity == ItemRarity.DEFAULT) isUnlocked = true;
        else isUnlocked = GamePreferences.Instance.IsCostumePartUnlocked(costume, costumePart);

        // unlocked means to show the costume and allow it to be selected.
        if (isUnlocked)
        {
            SetItemUnlocked();
            torso.color = Color.white;
            shoulder.color = Color.white;
            frontArm.color = Color.white;
        }
        else // locked means the costume part is gray and their background is to show their rarity.
        {
            SetItemLocked();
            torso.color = Color.black;
            shoulder.color = Color.black;
            frontArm.color = Color.black;
        }

        // if the costume is already selected show it that way.
        this.isSelected = isSelected;
        if (isSelected)
        {
            // SetSelected calls OnItemSelected itself, so no separate call is needed here.
            SetSelected();
        }
        else
        {
            OnItemDeselected();
        }

        // if there is no costume, deactivate the image.
        if (costume._Torso == null || costume._Shoulder == null || costume._ForearmFront == null || costume._ForearmBack == null)
        {
            transform.GetChild(0).gameObject.SetActive(false);
            return;
        }
    }

    public void SetSelected()
    {

        if (costumeInstance)
        {
            // The list manager is notified if at least one sprite exists. A top with some sprites
            // missing can therefore be hidden yet still selected.
            if (costume._Torso != null || costume._Shoulder != null || costume._ForearmFront != null || costume._ForearmBack != null)
            {
                costumeInstance.costumeListManager.OnCostumeTopSelected(this);
            }
        }
        else
        {
            // In a selector, the manager is notified before OnItemPressed; the prop tile does
            // these in the reverse order.
            topSelector.costumeManager.OnCostumeTopSelected(this);
            topSelector.OnItemPressed(index);
        }
        isSelected = true;
        OnItemSelected();


    }

    /// <summary>
    /// There is no deselect branch: pressing the selected top again does nothing, and locked tops
    /// only play the click.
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
                    costumeInstance.costumeListManager.OnCostumeTopSelected(this);
                }
                else
                {
                    topSelector.costumeManager.OnCostumeTopSelected(this);
                    topSelector.OnItemPressed(index);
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

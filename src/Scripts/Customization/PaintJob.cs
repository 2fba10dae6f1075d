using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Tile for one vehicle paint job in the customization list. It darkens the icon while locked, and
/// it reports selection to its PaintJobManager, which deselects the previous tile and equips the
/// sprites.
/// </summary>
public class PaintJob : CustomizationItem
{
    private bool isUnlocked = false;
    private bool isSelected = false;
    public Image icon;

    [HideInInspector]
    public PaintJobManager paintJobManager;
    [HideInInspector]
    public VehiclePaintJobSetting paintJob;

    public void Initialize(PaintJobManager paintJobManager, VehiclePaintJobSetting paintJob, Sprite back)
    {
        this.paintJob = paintJob;
        this.paintJobManager = paintJobManager;
        Initialize(back);
        icon.sprite = paintJob._Icon;

        // Paint jobs of DEFAULT rarity are always usable, whatever is stored in the preferences.
        if (paintJob._Rarity == ItemRarity.DEFAULT)
        {
            isUnlocked = true;
        }
        else
        {
            isUnlocked = GamePreferences.Instance.IsVehiclePaintJobUnlocked(paintJobManager.vehicleSpot.vehicle.GetComponent<VehicleUpgradeManager>().nonChangeableID, paintJob._UniqueID);
        }

        if (isUnlocked)
        {
            SetItemUnlocked();
            icon.color = Color.white;
        }
        else
        {
            SetItemLocked();
            icon.color = new Color(.25f, .25f, .25f);
        }

        // The stored selection is compared with the unique ID after ConvertToUnderscores, so both
        // must be in that form to match.
        isSelected = GamePreferences.Instance.GetSelectedVehiclePaintJob(paintJobManager.vehicleSpot.vehicle.GetComponent<VehicleUpgradeManager>().nonChangeableID).Equals(paintJob._UniqueID.ConvertToUnderscores());
        if (isSelected)
        {
            OnItemSelected();
			// Called during creation as well, so the manager marks the stored selection and equips
			// it while the list is built.
			paintJobManager.OnPaintJobSelected(this);
        }
        else
        {
            OnItemDeselected();
        }
    }

    public void OnButtonPressed()
    {
        AudioController.instance.PlayButtonClick();

        // Presses on locked tiles, or on the tile already selected, only play the click.
        if (isUnlocked && !isSelected)
        {
            this.isSelected = true;
            OnItemSelected();
			paintJobManager.OnPaintJobSelected(this);
        }
    }

    public void OnDeselected()
    {
        isSelected = false;
        OnItemDeselected();
    }
}

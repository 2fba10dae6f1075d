/*
 * Sets a wheel tile up from its setting and the vehicle now on the customization spot. Unlock and
 * selection come from saved preferences for that vehicle's ID, and a tile selected at setup
 * reports itself to the WheelManager at once. A press selects only an unlocked tile not already
 * selected; OnDeselected clears the flag so it can be pressed again.
 */
using UnityEngine;
using UnityEngine.UI;

// One wheel tile in the customization wheel list.
public class Wheel : CustomizationItem
{
    private bool isUnlocked = false;
    private bool isSelected = false;
    public Image icon;

    [HideInInspector]
    public WheelManager wheelManager;
    [HideInInspector]
    public VehicleWheelSetting wheelSetting;

    public void Initialize(WheelManager wheelManager, VehicleWheelSetting wheelSetting, Sprite back)
    {
        this.wheelSetting = wheelSetting;
        this.wheelManager = wheelManager;
        Initialize(back);
        icon.sprite = wheelSetting._Sprite;

        string vehicleId = wheelManager.vehicleSpot.vehicle.GetComponent<VehicleUpgradeManager>().nonChangeableID;
        if (wheelSetting._Rarity == ItemRarity.DEFAULT)
        {
            isUnlocked = true;
        }
        else
        {
            // The unlock lookup uses the raw unique ID, while the selection check below compares
            // the underscored form.
            isUnlocked = GamePreferences.Instance.IsVehicleWheelUnlocked(vehicleId, wheelSetting._UniqueID);
        }

        if (isUnlocked)
        {
            SetItemUnlocked();
            icon.color = Color.white;
        }
        else
        {
            SetItemLocked();
            // Locked icons stay visible but are tinted dark gray.
            icon.color = new Color(.25f, .25f, .25f);
        }

        isSelected = GamePreferences.Instance.GetSelectedVehicleWheel(vehicleId).Equals(wheelSetting._UniqueID.ConvertToUnderscores());
        if (isSelected)
        {
            OnItemSelected();
            wheelManager.OnWheelSelected(this);
        }
        else
        {
            OnItemDeselected();
        }
    }

    public void OnButtonPressed()
    {
        AudioController.instance.PlayButtonClick();

        if (isUnlocked && !isSelected)
        {
            this.isSelected = true;
            OnItemSelected();
            wheelManager.OnWheelSelected(this);
        }
    }

    public void OnDeselected()
    {
        isSelected = false;
        OnItemDeselected();
    }
}

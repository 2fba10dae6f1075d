/*
 * Shows a vehicle's localized name and, when a level is given, a localized upgrade-level line;
 * OnUpgradePurchased plays the CoinCollectedAnimation state.
 */
using UnityEngine;
using TMPro;

public class GarageVehicleName : MonoBehaviour {
    public TextMeshProUGUI nameText, levelText;
    string vehicleId;
    int level;

    public void UpdateNameAndLevel(string vehicleId, int level)
    {
        this.vehicleId = vehicleId;
        this.level = level;
        SetName();
    }

    void SetName () {
        // A level of -1 hides the level line; any other value, such as 3, shows the upgrade_level
        // text followed by " 3".
        if ( level != -1 )
        {
            nameText.text = LocalizationService.Instance.GetTextByKey("vehicle_name_" + vehicleId);
            levelText.text =  LocalizationService.Instance.GetTextByKey("upgrade_level") + " " + level;
            levelText.gameObject.SetActive(true);
        }
        else
        {
            levelText.gameObject.SetActive(false);
            nameText.text = LocalizationService.Instance.GetTextByKey("vehicle_name_" + vehicleId);
        }
    }
    public void OnUpgradePurchased () {
        GetComponent<Animator>().Play("CoinCollectedAnimation");
    }
}

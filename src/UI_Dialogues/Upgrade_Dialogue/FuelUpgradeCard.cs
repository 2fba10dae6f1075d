/*
 * Fuel upgrade card: setup goes to the base class's Initiailize, and a press plays a click and
 * opens the fuel dialogue.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FuelUpgradeCard : UpgradeCard {

    public void Initialize(UpgradeManager upgradeManager, int upgradeLevel, int upgradeCost)
    {
        Initiailize(upgradeManager, upgradeLevel, upgradeCost);
    }

    public void OnButtonPressed()
    {
        AudioController.instance.PlayButtonClick();
        upgradeManager.upgradeDialogue.ShowFuelDialogue();
    }
}

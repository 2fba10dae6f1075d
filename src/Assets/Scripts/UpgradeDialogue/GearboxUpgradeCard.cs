/*
 * Gearbox upgrade card: Initialize passes straight to the base class, and a press clicks and opens
 * the gearbox dialogue.
 */
using UnityEngine;

public class GearboxUpgradeCard : UpgradeCard {

	public void Initialize (UpgradeManager upgradeManager, int upgradeLevel, int upgradeCost) {
        this.Initiailize(upgradeManager, upgradeLevel, upgradeCost);
    }

    public void OnButtonPressed()
    {
        AudioController.instance.PlayButtonClick();
        this.upgradeManager.upgradeDialogue.ShowGearboxDialogue();
    }
}

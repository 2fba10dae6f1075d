/*
 * Turbo upgrade card: it fills itself through the base card and opens the turbo dialogue with a
 * click sound when pressed.
 */
using UnityEngine;

public class TurboUpgradeCard : UpgradeCard
{
    public void Initialize(UpgradeManager upgradeManager, int upgradeLevel, int upgradeCost)
    {
        Initiailize(upgradeManager, upgradeLevel, upgradeCost);
    }

    public void OnButtonPressed()
    {
        AudioController.instance.PlayButtonClick();
        upgradeManager.upgradeDialogue.ShowTurboDialogue();
    }
}

/*
 * An upgrade card that, when pressed, plays a click and opens the quad or scooter balance
 * dialogue, depending on the selected vehicle. Any other vehicle type opens no dialogue.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;

public class BalanceUpgradeCard : UpgradeCard
{
    public void Initialize(UpgradeManager upgradeManager, int upgradeLevel, int upgradeCost)
    {
        Initiailize(upgradeManager, upgradeLevel, upgradeCost);
    }

    public void OnButtonPressed()
    {
        AudioController.instance.PlayButtonClick();

        var upgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager();

        if (upgradeManager.vehicle == VehicleUpgradeManager.Vehicle.Quad)
        {
            this.upgradeManager.upgradeDialogue.ShowQuadBalanceDialogue();
        }
        else if (upgradeManager.vehicle == VehicleUpgradeManager.Vehicle.Scooter)
        {
            this.upgradeManager.upgradeDialogue.ShowScooterBalanceDialogue();
        }
    }
}

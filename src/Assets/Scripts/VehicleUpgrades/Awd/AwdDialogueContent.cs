/*
 * Fills the AWD upgrade dialog for the vehicle selected in VehicleManager. It shows the level out
 * of 25, the balance scaled by 1000, the gain from the next level and its cost, and hides the buy
 * button at level 25. A successful coin purchase upgrades the vehicle and reports to the
 * UpgradeDialogue callback. A shortfall opens the callback's missing coins dialog with this object
 * as listener, and OnCoinsPurchased then refreshes the cards and the cost colour.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AwdDialogueContent : MonoBehaviour, MissingCoinsDialogue.MissingCoinsListener
{
    public GameObject imageNormal;

    public GameObject imageMax;

    public TextMeshProUGUI levelText;

    public TextMeshProUGUI balanceText;

    public TextMeshProUGUI balanceIncreaseText;

    public TextMeshProUGUI costText;

    public GameObject upgradeButton;

    private UpgradeDialogue callback;

    private int cost;

    public void Initialize(UpgradeDialogue callback)
    {
        this.callback = callback;
        // Listeners are cleared first so repeated Initialize calls do not stack handlers and buy
        // twice per press.
        upgradeButton.GetComponent<Button>().onClick.RemoveAllListeners();
        upgradeButton.GetComponent<Button>().onClick.AddListener(OnUpgradeButtonPressed);
        UpdateContent();
    }

    public void UpdateContent()
    {
        VehicleUpgradeManager selectedVehicleUpgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager();
        int awdUpgradeLevel = selectedVehicleUpgradeManager.awdUpgradeLevel;
        cost = selectedVehicleUpgradeManager.GetUpgradePrice(selectedVehicleUpgradeManager.awdUpgradeLevel);
        // The balance is shown as a whole number, so a stored 0.12 displays as 120.
        float balance = Mathf.RoundToInt(selectedVehicleUpgradeManager.awdUpgrades[selectedVehicleUpgradeManager.awdUpgradeLevel].balance * 1000f);
        // At level 25 both indices are 25, so the gain is 0 and no index past 25 is read.
        // Otherwise a step from 0.12 to 0.135 gives +15.
        float balanceIncrease = Mathf.RoundToInt((selectedVehicleUpgradeManager.awdUpgrades[(selectedVehicleUpgradeManager.awdUpgradeLevel == 25) ? 25 : (selectedVehicleUpgradeManager.awdUpgradeLevel + 1)].balance - selectedVehicleUpgradeManager.awdUpgrades[selectedVehicleUpgradeManager.awdUpgradeLevel].balance) * 1000f);
        if (awdUpgradeLevel == 25)
        {
            imageNormal.SetActive(false);
            imageMax.SetActive(true);
            balanceIncreaseText.gameObject.SetActive(false);
            upgradeButton.SetActive(false);
        }
        else
        {
            imageNormal.SetActive(true);
            imageMax.SetActive(false);
            balanceIncreaseText.gameObject.SetActive(true);
            levelText.text = awdUpgradeLevel + " / 25";
            balanceIncreaseText.text = "+" + balanceIncrease;
            costText.text = cost.FormatToString();
            upgradeButton.SetActive(true);
        }
        balanceText.text = balance.ToString();
        if (!CoinCounter.instance.CanPurchaseWithCoins(cost))
        {
            costText.color = VariableReferences.redTextColor;
        }
        else
        {
            costText.color = Color.white;
        }
    }

    public void OnUpgradeButtonPressed()
    {
        // CoinPurchase reports whether the coins were spent, and only then does the upgrade apply.
        if (CoinCounter.instance.CoinPurchase(cost))
        {
            AudioController.instance.PlayButtonClick();
            VehicleUpgradeManager selectedVehicleUpgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager();
            selectedVehicleUpgradeManager.AwdUpgraded();
            callback.OnUpgradePurchased();
            AudioController.instance.PlayUpgradePurchased();
        }
        else
        {
            callback.missingCoins.Show(this, CoinCounter.instance.GetMissingCoins(cost));
        }
    }

    public void OnCoinsPurchased()
    {
        // After coins are bought, the upgrade cards refresh and the cost colour is checked again.
        callback.upgradeManager.UpdateUpgradeCards();
        if (!CoinCounter.instance.CanPurchaseWithCoins(cost))
        {
            costText.color = VariableReferences.redTextColor;
        }
        else
        {
            costText.color = Color.white;
        }
    }

    /// <summary>
    /// Required by MissingCoinsListener; there is nothing to do when that dialog closes.
    /// </summary>
    public void OnMissingCoinsHide()
    {
    }
}

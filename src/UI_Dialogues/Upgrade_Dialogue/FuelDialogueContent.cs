/*
 * Fills the fuel upgrade panel for the selected vehicle and handles buying the next level.
 * UpdateContent reads the fuel level, price and durations from the vehicle's VehicleUpgradeManager
 * and treats level 25 as the maximum. A purchase spends coins through CoinCounter, upgrades the
 * vehicle and notifies the UpgradeDialogue. When coins are short, the missing-coins dialogue opens
 * with this panel as its listener.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FuelDialogueContent : MonoBehaviour, MissingCoinsDialogue.MissingCoinsListener
{
    public GameObject imageNormal;
    public GameObject imageMax;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI balanceText;
    public TextMeshProUGUI balanceIncreaseText;
    public TextMeshProUGUI costText;
    public GameObject upgradeButton;

    /// <summary>
    /// Set in Initialize, which must run before a button press or a missing-coins callback.
    /// </summary>
    private UpgradeDialogue callback;
    /// <summary>
    /// Price cached by UpdateContent and reused by the purchase and by OnCoinsPurchased.
    /// </summary>
    private int cost;

    #region Initialization
    public void Initialize(UpgradeDialogue callback)
    {
        this.callback = callback;
        // Clearing first keeps repeated Initialize calls from stacking handlers, so one press buys
        // only once.
        upgradeButton.GetComponent<Button>().onClick.RemoveAllListeners();
        upgradeButton.GetComponent<Button>().onClick.AddListener(OnUpgradeButtonPressed);
        UpdateContent();
    }

    /// <summary>
    /// Loads the current data and displays them on the screen.
    /// </summary>
    public void UpdateContent()
    {
        VehicleUpgradeManager selectedVehicleUpgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager();
        int level = selectedVehicleUpgradeManager.fuelUpgradeLevel;
        cost = selectedVehicleUpgradeManager.GetUpgradePrice(selectedVehicleUpgradeManager.fuelUpgradeLevel);
        // Durations are shown times ten, rounded: a duration of 4.36 becomes 43.6 and shows as 44.
        float currentFuelInSeconds = Mathf.RoundToInt(selectedVehicleUpgradeManager.fuelUpgrades[selectedVehicleUpgradeManager.fuelUpgradeLevel].duration * 10.0f);
        // At level 25 the index stays at 25, so the increase is 0; otherwise it is next minus
        // current, e.g. 4.0 to 4.5 gives 5. fuelUpgrades needs entries up to index 25.
        float fuelIncreaseInSeconds = Mathf.RoundToInt((selectedVehicleUpgradeManager.fuelUpgrades[selectedVehicleUpgradeManager.fuelUpgradeLevel == 25 ? 25 : selectedVehicleUpgradeManager.fuelUpgradeLevel + 1].duration - selectedVehicleUpgradeManager.fuelUpgrades[selectedVehicleUpgradeManager.fuelUpgradeLevel].duration) * 10.0f);

        // At the maximum, levelText, cost text and the increase are left as they were and the
        // button is hidden.
        if (level == 25)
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
            levelText.text = level + " / 25";
            balanceIncreaseText.text = "+" + fuelIncreaseInSeconds.ToString();
            costText.text = cost.FormatToString();
            upgradeButton.SetActive(true);
        }

        balanceText.text = currentFuelInSeconds.ToString();

        // The cost turns red when the balance cannot cover it, and white otherwise.
        if (!CoinCounter.instance.CanPurchaseWithCoins(cost))
        {
            costText.color = VariableReferences.redTextColor;
        }
        else
        {
            costText.color = Color.white;
        }
    }

    #endregion

    /// <summary>
    /// Callback when the upgrade button is pressed.
    /// </summary>
    public void OnUpgradeButtonPressed()
    {
        // Upgrades only after CoinPurchase reports success; the dialogue is then told through
        // OnUpgradePurchased.
        if (CoinCounter.instance.CoinPurchase(cost))
        {
            AudioController.instance.PlayButtonClick();
            VehicleUpgradeManager selectedVehicleUpgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager();
            selectedVehicleUpgradeManager.FuelUpgraded();
            callback.OnUpgradePurchased();
            AudioController.instance.PlayUpgradePurchased();
        }
        else
        {
            callback.missingCoins.Show(this, CoinCounter.instance.GetMissingCoins(cost));
        }
    }

    #region funcsFromInterface
    /// <summary>
    /// Refreshes the upgrade cards and recolours the cost without calling UpdateContent, so the
    /// cached cost stays as it was.
    /// </summary>
    public void OnCoinsPurchased()
    {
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
    /// Hiding the missing-coins dialogue needs no action from this panel.
    /// </summary>
    public void OnMissingCoinsHide()
    {
    }
    #endregion funcsFromInterface
}

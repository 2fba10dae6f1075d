/*
 * Fills the turbo upgrade panel of the upgrade dialogue from the selected vehicle's upgrade
 * manager, and buys the next turbo level. Initialize stores the UpgradeDialogue, wires the button
 * and calls UpdateContent. UpdateContent reads the level, price and turbo lag, and switches
 * between the normal layout and the maxed layout at level 25. A button press either buys through
 * CoinCounter and reports back to the dialogue, or opens the dialogue's missing-coins panel with
 * this object as the listener, which later calls OnCoinsPurchased.
 */
using TMPro;
using UnityEngine;

public class TurboDialogueContent : MonoBehaviour, MissingCoinsDialogue.MissingCoinsListener
{
    public GameObject imageNormal;
    public GameObject imageMax;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI balanceText;
    public TextMeshProUGUI balanceIncreaseText;
    public TextMeshProUGUI costText;
    public GameObject upgradeButton;
    UpgradeDialogue callback;

    /// <summary>
    /// Price of the next level, set by UpdateContent and reused by the purchase and by the cost
    /// recolouring; Initialize calls UpdateContent, so it is set before the button can fire.
    /// </summary>
    int cost;

    public void Initialize(UpgradeDialogue callback)
    {
        this.callback = callback;

        // Clearing first keeps repeated Initialize calls from stacking handlers, which would run
        // the purchase once per stacked handler on a single click.
        upgradeButton.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
        upgradeButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnUpgradeButtonPressed);

        UpdateContent();
    }

    public void UpdateContent()
    {
        // get values here
        VehicleUpgradeManager upgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager();

        int level = upgradeManager.turboUpgradeLevel;

        cost = upgradeManager.GetUpgradePrice(upgradeManager.turboUpgradeLevel);

        // Rounded to two decimals, e.g. a lag of 0.456 becomes 46 / 100 = 0.46; engineUpgrades
        // needs an entry for every level from 0 to 25.
        float balance = Mathf.RoundToInt(upgradeManager.engineUpgrades[upgradeManager.turboUpgradeLevel].turboLag * 100) / 100f;
        // At level 25 the index stays at 25, so the difference is zero instead of reading past the
        // last level; the step is rounded to three decimals.
        float balanceIncrease = Mathf.RoundToInt((upgradeManager.engineUpgrades[upgradeManager.turboUpgradeLevel == 25 ? 25 : upgradeManager.turboUpgradeLevel + 1].turboLag
            - upgradeManager.engineUpgrades[upgradeManager.turboUpgradeLevel].turboLag) * 1000) / 1000f;

        //set values to texts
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
            balanceIncreaseText.text = balanceIncrease.ToString();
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
        // On failure the shortfall from GetMissingCoins is handed to the missing-coins panel
        // together with this object.
        if (CoinCounter.instance.CoinPurchase(cost))
        {
            AudioController.instance.PlayButtonClick();
            VehicleUpgradeManager upgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager();
            upgradeManager.TurboUpgraded();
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

    public void OnMissingCoinsHide()
    {

    }
}

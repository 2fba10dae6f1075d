/*
 * Fills the tire upgrade dialogue for the selected vehicle and handles buying the next level.
 * UpdateContent reads level, price and friction from the vehicle's upgrade manager. A purchase
 * goes through the coin counter, and on a shortfall the missing-coins dialogue calls back into
 * OnCoinsPurchased to refresh the upgrade cards and the price colour.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TireDialogueContent : MonoBehaviour, MissingCoinsDialogue.MissingCoinsListener {

    public GameObject imageNormal, imageMax;
    public TextMeshProUGUI levelText, frictionText, frictionIncreaseText, costText;
    public GameObject upgradeButton;

    UpgradeDialogue callback;
    int cost;

    public void Initialize(UpgradeDialogue callback) {
        this.callback = callback;

        // Clearing first keeps repeated Initialize calls from stacking several purchase handlers
        // on the button.
        upgradeButton.GetComponent<Button>().onClick.RemoveAllListeners();
        upgradeButton.GetComponent<Button>().onClick.AddListener(OnUpgradeButtonPressed);

        UpdateContent();
    }

    public void UpdateContent() {
        VehicleUpgradeManager vehicle = VehicleManager.instance.GetSelectedVehicleUpgradeManager();

        int level = vehicle.tireUpgradeLevel;
        cost = vehicle.GetUpgradePrice(vehicle.tireUpgradeLevel);

        float currentFriction = Mathf.RoundToInt(vehicle.tireUpgrades[vehicle.tireUpgradeLevel].friction);
        // The next-level gain is rounded to one decimal. For example, going from 3.0 to 3.46 gives
        // 0.46, times 10 is 4.6, which rounds to 5 and is shown as +0.5. At level 25 the index
        // stays at 25, so the gain is 0 and the table needs an entry at index 25.
        float increasedFriction = Mathf.RoundToInt((vehicle.tireUpgrades[vehicle.tireUpgradeLevel == 25 ? 25 : vehicle.tireUpgradeLevel + 1].friction - vehicle.tireUpgrades[vehicle.tireUpgradeLevel].friction) * 10) / 10.0f;

        // Level 25 is the cap: the level and cost texts keep their old values and the button is
        // hidden.
        if(level == 25) {
            imageNormal.SetActive(false);
            imageMax.SetActive(true);
            frictionIncreaseText.gameObject.SetActive(false);
            upgradeButton.SetActive(false);
        }
        else {
            imageNormal.SetActive(true);
            imageMax.SetActive(false);
            frictionIncreaseText.gameObject.SetActive(true);
            levelText.text = level + " / 25";
            frictionIncreaseText.text = "+" + increasedFriction;
            costText.text = cost.FormatToString();
            upgradeButton.SetActive(true);
        }

        frictionText.text = currentFriction.ToString();
        if(!CoinCounter.instance.CanPurchaseWithCoins(cost)) {
            costText.color = VariableReferences.redTextColor;
        }
        else {
            costText.color = Color.white;
        }
    }

    public void OnUpgradeButtonPressed() {
        if(CoinCounter.instance.CoinPurchase(cost)) {
            AudioController.instance.PlayButtonClick();
            VehicleUpgradeManager vehicle = VehicleManager.instance.GetSelectedVehicleUpgradeManager();
            vehicle.TireUpgraded();
            callback.OnUpgradePurchased();
            AudioController.instance.PlayUpgradePurchased();
        }
        else {
            // Passes the shortfall and this object as listener, so OnCoinsPurchased runs after
            // coins are bought.
            callback.missingCoins.Show(this, CoinCounter.instance.GetMissingCoins(cost));
        }
    }

    public void OnCoinsPurchased() {
        callback.upgradeManager.UpdateUpgradeCards();
        if(!CoinCounter.instance.CanPurchaseWithCoins(cost)) {
            costText.color = VariableReferences.redTextColor;
        }
        else {
            costText.color = Color.white;
        }
    }

    public void OnMissingCoinsHide() {
    }
}

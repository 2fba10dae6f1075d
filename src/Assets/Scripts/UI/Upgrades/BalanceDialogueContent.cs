/*
 * Fills the balance-upgrade dialogue for the selected vehicle and handles buying the next level
 * with coins. Initialize wires the upgrade button and calls UpdateContent. UpdateContent reads the
 * level from the vehicle's upgrade manager, shows the centre-of-mass magnitude scaled by 1000
 * along with the next level's gain, and switches to the max view at level 25. A press either buys
 * the upgrade and notifies the UpgradeDialogue callback, or opens its missing-coins dialogue with
 * this object as listener.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.Events;


public class BalanceDialogueContent : MonoBehaviour, MissingCoinsDialogue.MissingCoinsListener
{
    public GameObject imageNormal;
    public GameObject imageMax;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI comText;
    public TextMeshProUGUI comIncreaseText;
    public TextMeshProUGUI costText;
    public GameObject upgradeButton;

    

    UpgradeDialogue callback;

    private int cost;

    public void Initialize(UpgradeDialogue callback)
    {
        this.callback = callback;

        // Clearing listeners first stops repeated Initialize calls from stacking handlers, so one
        // press attempts one purchase.
        upgradeButton.GetComponent<Button>().onClick.RemoveAllListeners();
        upgradeButton.GetComponent<Button>().onClick.AddListener(OnUpgradeButtonPressed);

        UpdateContent();
    }

    public void UpdateContent()
    {
        var upgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager();

        int currentUpgradeLevel = upgradeManager.balanceUpgradeLevel;

        cost = upgradeManager.GetUpgradePrice(upgradeManager.balanceUpgradeLevel);

        float centerOfMass = upgradeManager.suspensionUpgrades[upgradeManager.balanceUpgradeLevel].centerOfMass.magnitude * 1000;
        // At level 25 the same entry is read twice, so the increase is 0. Level 24 reads index 25,
        // so suspensionUpgrades needs at least 26 entries. Example: magnitudes 0.120 and 0.135
        // give (0.135 - 0.120) * 1000 = 15.
        float centerOfMassIncrease = (upgradeManager.suspensionUpgrades[upgradeManager.balanceUpgradeLevel == 25 ? 25 : upgradeManager.balanceUpgradeLevel + 1].centerOfMass.magnitude 
            - upgradeManager.suspensionUpgrades[upgradeManager.balanceUpgradeLevel].centerOfMass.magnitude) * 1000;
        centerOfMassIncrease = Mathf.RoundToInt(centerOfMassIncrease);

        if (currentUpgradeLevel == 25) //max
        {
            imageNormal.SetActive(false);
            imageMax.SetActive(true);
            comIncreaseText.gameObject.SetActive(false);
            upgradeButton.SetActive(false);
        }
        else
        {
            imageNormal.SetActive(true);
            imageMax.SetActive(false);
            comIncreaseText.gameObject.SetActive(true);
            levelText.text = $"{currentUpgradeLevel} / 25";
            comIncreaseText.text = $"+{centerOfMassIncrease.ToString()}";
            costText.text = cost.FormatToString();
            upgradeButton.SetActive(true);
        }

        // Rounded after the branch, so both the max and normal views show a whole number.
        centerOfMass = Mathf.RoundToInt(centerOfMass);
        comText.text = centerOfMass.ToString();

        // The cost turns red when the coins fall short and stays white otherwise. OnCoinsPurchased
        // repeats this check after coins are bought.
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
        if (CoinCounter.instance.CoinPurchase(cost))
        {
            AudioController.instance.PlayButtonClick();

            var upgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager();
            upgradeManager.BalanceUpgraded();
            callback.OnUpgradePurchased();            
            AudioController.instance.PlayUpgradePurchased();
        }
        else
        {
            // Passing this as listener lets the missing-coins dialogue call back OnCoinsPurchased
            // or OnMissingCoinsHide.
            callback.missingCoins.Show(this, CoinCounter.instance.GetMissingCoins(cost));
        }
    }

    public void OnCoinsPurchased()
    {
        // Refreshes the upgrade cards because the coin balance changed.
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

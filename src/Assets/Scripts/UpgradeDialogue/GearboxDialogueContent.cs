/*
 * Fills the gearbox upgrade panel for the selected vehicle and handles buying the next level.
 * UpdateContent reads the level, its price and the speeds of this level and the next. It then
 * shows either the max-level image or the level, speed gain and cost, with the cost turned red
 * when coins fall short. A failed purchase opens the missing-coins dialogue with this object as
 * listener, and the cost colour is checked again after coins are bought.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GearboxDialogueContent : MonoBehaviour, MissingCoinsDialogue.MissingCoinsListener {
    //UI
    public GameObject imageNormal, imageMax, 
        upgradeButton;
    public TextMeshProUGUI levelText, balanceText,
        balanceIncreaseText, costText;

    UpgradeDialogue callback;

    int cost;

    public void Initialize(UpgradeDialogue callback)
    {
        this.callback = callback;

        // Removing the listeners first keeps repeated Initialize calls from stacking duplicate
        // click handlers.
        upgradeButton.GetComponent<Button>().onClick.RemoveAllListeners();
        upgradeButton.GetComponent<Button>().onClick.AddListener(OnUpgradeButtonPressed);
        UpdateContent();
    }

    public void UpdateContent()
    {
        VehicleUpgradeManager upgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager();
        int level = upgradeManager.gearboxUpgradeLevel;
        cost = upgradeManager.GetUpgradePrice(upgradeManager.gearboxUpgradeLevel);
        float speed = Mathf.RoundToInt(upgradeManager.gearboxUpgrades[upgradeManager.gearboxUpgradeLevel].speed);
        // Level 25 is the cap, so gearboxUpgrades needs entries 0 to 25 and the gain at 25 is 0.
        // Speeds of 120 at level 4 and 126.4 at level 5 show +6.
        float speedDif = Mathf.RoundToInt((upgradeManager.gearboxUpgrades[(upgradeManager.gearboxUpgradeLevel == 25 ? 25 : upgradeManager.gearboxUpgradeLevel+1)].speed - upgradeManager.gearboxUpgrades[upgradeManager.gearboxUpgradeLevel].speed));

        if ( level == 25 )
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
            balanceIncreaseText.text = "+" + speedDif;
            costText.text = cost.FormatToString();
        
            upgradeButton.SetActive(true);
        }
        balanceText.text = speed.ToString();

        // The colour check runs even at the max level, using the price stored for level 25.
        if ( !CoinCounter.instance.CanPurchaseWithCoins(cost))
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
        // The gearbox level is raised and the dialogue told only when CoinPurchase succeeds;
        // otherwise the missing amount is requested.
        if (CoinCounter.instance.CoinPurchase(cost))
        {
            //purchase upgrade for vehicle
            AudioController.instance.PlayButtonClick();

            VehicleUpgradeManager upgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager();
            upgradeManager.GearboxUpgraded();

            callback.OnUpgradePurchased();
            AudioController.instance.PlayUpgradePurchased();
        }
        else
        {
            //show missing coins dialogue
            callback.missingCoins.Show(this, CoinCounter.instance.GetMissingCoins(cost));
        }
    }

    public void OnCoinsPurchased()
    {
        // Refreshes the cards and checks the colour again against the new balance, using the cost
        // stored by the last UpdateContent.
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

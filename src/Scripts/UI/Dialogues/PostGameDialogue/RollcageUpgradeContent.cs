/*
 * Fills the rollcage upgrade panel for the selected vehicle from its awd upgrade table and sells
 * the next level for coins. When the player lacks coins, the panel opens the missing-coins
 * dialogue with itself as the listener, and that dialogue calls back here once coins are bought.
 */
using TMPro;
using UnityEngine;

public class RollcageDialogueContent : MonoBehaviour, MissingCoinsDialogue.MissingCoinsListener {

	public GameObject imageNormal;
	public GameObject imageMax;
	public TextMeshProUGUI levelText;
	public TextMeshProUGUI balanceText;
	public TextMeshProUGUI balanceIncreaseText;
	public TextMeshProUGUI costText;

	public GameObject upgradeButton;

	private UpgradeDialogue callback;
	private int cost;

	public void Initialize ( UpgradeDialogue callback ) {

		this.callback = callback;

		// Listeners are cleared first so that calling Initialize again leaves only one click
		// handler on the button.
		upgradeButton.GetComponent<UnityEngine.UI.Button> ().onClick.RemoveAllListeners ();
		upgradeButton.GetComponent<UnityEngine.UI.Button> ().onClick.AddListener ( OnUpgradeButtonPressed );

		UpdateContent ();
	}

	public void UpdateContent () {

		VehicleUpgradeManager upgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager ();
		int currentUpgradeLevel = upgradeManager.awdUpgradeLevel;
		cost = upgradeManager.GetUpgradePrice ( upgradeManager.awdUpgradeLevel );

		float currentBalance = Mathf.RoundToInt(upgradeManager.awdUpgrades[upgradeManager.awdUpgradeLevel].balance * 1f);
		// At level 25 the index stays 25, so the increase is 0. At level 3 it is round(balance[4]
		// − balance[3]).
		float currentBalanceIncrease = Mathf.RoundToInt ( (upgradeManager.awdUpgrades[upgradeManager.awdUpgradeLevel == 25 ? 25 : upgradeManager.awdUpgradeLevel + 1].balance - 
            upgradeManager.awdUpgrades[upgradeManager.awdUpgradeLevel].balance) * 1f );

		// Level 25 is the top level: the max image is shown and both the increase text and the buy
		// button are hidden.
		if ( currentUpgradeLevel == 25 ) {
			imageNormal.SetActive ( false );
			imageMax.SetActive ( true );
			balanceIncreaseText.gameObject.SetActive ( false );
			upgradeButton.SetActive ( false );
		} else {
			imageNormal.SetActive ( true );
			imageMax.SetActive ( false );
			balanceIncreaseText.gameObject.SetActive ( true );
			levelText.text = currentUpgradeLevel + " / 25";
			balanceIncreaseText.text = "+" + currentBalanceIncrease.ToString ();
			costText.text = cost.FormatToString();
			upgradeButton.SetActive ( true );
		}

		balanceText.text = currentBalance.ToString ();
		// The cost text turns red when the coin balance cannot cover the price, including at max
		// level.
		if (!CoinCounter.instance.CanPurchaseWithCoins(cost)) {
			costText.color = VariableReferences.redTextColor;
		} else {
			costText.color = Color.white;
		}
	}

	public void OnUpgradeButtonPressed () {

		// CoinPurchase both checks and spends the coins, so the upgrade runs only after a
		// successful payment.
		if (CoinCounter.instance.CoinPurchase(cost)) {

			AudioController.instance.PlayButtonClick();
			VehicleUpgradeManager upgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager();
			upgradeManager.AwdUpgraded();

			callback.OnUpgradePurchased();
			AudioController.instance.PlayUpgradePurchased();
		} else {
            callback.missingCoins.Show (this, CoinCounter.instance.GetMissingCoins(cost));
        }
	}

	/// <summary>
	/// After buying coins, the upgrade cards are refreshed and the cost colour is checked again
	/// against the new balance.
	/// </summary>
	public void OnCoinsPurchased ()
	{
		callback.upgradeManager.UpdateUpgradeCards ();
		if (!CoinCounter.instance.CanPurchaseWithCoins(cost)) {
            costText.color = VariableReferences.redTextColor;
        } else {
            costText.color = Color.white;
        }
	}

    public void OnMissingCoinsHide() { }
}

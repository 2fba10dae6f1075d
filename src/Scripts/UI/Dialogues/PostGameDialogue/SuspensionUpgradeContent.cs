/*
 * Fills the suspension upgrade panel for the selected vehicle: damping and centre-of-mass values,
 * the gain from the next level, and the price. Buying works as in the rollcage panel. CoinPurchase
 * spends the coins, the vehicle's upgrade manager advances, and the dialogue is told about it.
 * When coins are short, the missing-coins dialogue opens and later calls OnCoinsPurchased here.
 * Values are shown scaled by 1000 and rounded, so small physics numbers read as whole numbers.
 */
using TMPro;
using UnityEngine;

public class SuspensionDialogueContent : MonoBehaviour, MissingCoinsDialogue.MissingCoinsListener {

	public GameObject imageNormal;
	public GameObject imageMax;
	public TextMeshProUGUI levelText;
	public TextMeshProUGUI dampingText;
	public TextMeshProUGUI dampingIncreaseText;
	public TextMeshProUGUI comText;
	public TextMeshProUGUI comIncreaseText;
	public TextMeshProUGUI costText;
	 
	public GameObject upgradeButton;

	private UpgradeDialogue callback;
	private int cost;

	public void Initialize ( UpgradeDialogue callback ) {

		this.callback = callback;

		// Listeners are removed before one is added, so repeated Initialize calls never stack
		// click handlers.
		upgradeButton.GetComponent<UnityEngine.UI.Button> ().onClick.RemoveAllListeners ();
		upgradeButton.GetComponent<UnityEngine.UI.Button> ().onClick.AddListener ( OnUpgradeButtonPressed );

		UpdateContent ();
	}

	public void UpdateContent () {

		VehicleUpgradeManager upgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager ();
		int currentUpgradeLevel = upgradeManager.suspensionUpgradeLevel;
		cost = upgradeManager.GetUpgradePrice ( upgradeManager.suspensionUpgradeLevel );

		// For example, a damping of 0.25 is shown as 250.
		float currentDamping = Mathf.RoundToInt(upgradeManager.suspensionUpgrades[upgradeManager.suspensionUpgradeLevel].damping * 1000f);
		// At level 25 the next-level index stays 25, so the increase is 0 and the array is never
		// read past index 25.
		float currentDampingIncrease = Mathf.RoundToInt ( (upgradeManager.suspensionUpgrades[upgradeManager.suspensionUpgradeLevel == 25 ? 25 : upgradeManager.suspensionUpgradeLevel + 1].damping - 
            upgradeManager.suspensionUpgrades[upgradeManager.suspensionUpgradeLevel].damping) * 1000f );

		float currentCenterOfMass = Mathf.RoundToInt(upgradeManager.suspensionUpgrades[upgradeManager.suspensionUpgradeLevel].centerOfMass.magnitude * 1000f);
		// The gain is the change in the centre-of-mass vector's length, not in any one axis. At
		// level 4, for example, it is round((|com[5]| − |com[4]|) × 1000).
		float currentCenterOfMassIncrease = Mathf.RoundToInt ( (upgradeManager.suspensionUpgrades[upgradeManager.suspensionUpgradeLevel == 25 ? 25 : upgradeManager.suspensionUpgradeLevel + 1].centerOfMass.magnitude - 
            upgradeManager.suspensionUpgrades[upgradeManager.suspensionUpgradeLevel].centerOfMass.magnitude) * 1000f );

		// If quad bike, hide com
		var vehicleUpgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager();
		bool showCom = vehicleUpgradeManager.vehicle != VehicleUpgradeManager.Vehicle.Quad ;
		// The whole centre-of-mass row is hidden through the text's parent, label and value
		// together, when the vehicle is a Quad.
		comText.transform.parent.gameObject.SetActive( showCom );

		// Level 25 is treated as the cap: the max image is shown, and both increase texts and the
		// buy button are hidden.
		if ( currentUpgradeLevel == 25 ) {
			imageNormal.SetActive ( false );
			imageMax.SetActive ( true );
			dampingIncreaseText.gameObject.SetActive ( false );
			comIncreaseText.gameObject.SetActive ( false );
			upgradeButton.SetActive ( false );
		} else {
			imageNormal.SetActive ( true );
			imageMax.SetActive ( false );
			dampingIncreaseText.gameObject.SetActive ( true );
			comIncreaseText.gameObject.SetActive ( true );
			levelText.text = currentUpgradeLevel + " / 25";
			dampingIncreaseText.text = "+" + currentDampingIncrease.ToString ();
			comIncreaseText.text = "+" + currentCenterOfMassIncrease.ToString ();
			costText.text = cost.FormatToString();
			upgradeButton.SetActive ( true );
		}

		dampingText.text = currentDamping.ToString ();
		comText.text = currentCenterOfMass.ToString ();
		// The cost is painted red whenever the coin balance falls short, even at max level, where
		// it is not shown.
		if (!CoinCounter.instance.CanPurchaseWithCoins(cost)) {
			costText.color = VariableReferences.redTextColor;
		} else {
			costText.color = Color.white;
		}
	}

	public void OnUpgradeButtonPressed () {

		// CoinPurchase both checks and spends the coins, so a failed check falls through to the
		// missing-coins dialogue.
		if (CoinCounter.instance.CoinPurchase(cost)) {
			AudioController.instance.PlayButtonClick();

			VehicleUpgradeManager upgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager();
			upgradeManager.SuspensionUpgraded();

			callback.OnUpgradePurchased();
			AudioController.instance.PlayUpgradePurchased();
		} else {
            callback.missingCoins.Show (this, CoinCounter.instance.GetMissingCoins(cost));
        }
	}

	public void OnCoinsPurchased ()
	{
		// Called after the missing-coins dialogue sells coins: it refreshes the cards and checks
		// the cost colour again.
		callback.upgradeManager.UpdateUpgradeCards ();
		if (!CoinCounter.instance.CanPurchaseWithCoins(cost)) {
            costText.color = VariableReferences.redTextColor;
        } else {
            costText.color = Color.white;
        }
	}

    public void OnMissingCoinsHide() { }
}

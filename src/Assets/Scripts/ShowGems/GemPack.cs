/*
 * One gem pack in the shop. It shows its gem reward and shows the unavailable text until
 * UpdateCost supplies a store price. Presses go to Purchaser with the pack's index, and the
 * purchase callback credits the gems and refreshes the shop.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GemPack : MonoBehaviour, Purchaser.PurchaserCallbacks
{
    ShopManager.GemPackData data;

    public TextMeshProUGUI rewardText, costText;
    ShopManager callback;

    bool isAvailable;
    int index;

    public void Initialize(ShopManager callback, ShopManager.GemPackData data, int index) {
        this.data = data;
        this.callback = callback;
        this.index = index;
        rewardText.text = data.gems.FormatToString();
        costText.text = LocalizationService.Instance.GetTextByKey("button_unavailable");
    }

    public void UpdateCost (string price) {
        isAvailable = true;
        costText.text = price;
    }

    public void OnButtonPressed() {
        AudioController.instance.PlayButtonClick();
        // Presses do nothing until Purchaser reports that it is initialized.
        if ( Purchaser.instance.IsInitialized() ) {
            Purchaser.instance.OnPurchaseGemPack(this, index);
        }
    }

    public void OnPurchaseCompleted () {
        // Gems are credited only in this callback, not when the button is pressed.
        CoinCounter.instance.AddGems(data.gems);
        callback.UpdateCoinPacks();
        AudioController.instance.PlayPurchaseCoins();
        print ("Gem pack purchased, coins add");
    }

    public void OnPurchaseFailed () {
        print ("Something went wrong: PURCHASE FAILED");
    }
}

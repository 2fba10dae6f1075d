/*
 * Shows a pack's coins and gem cost, in red when the gems fall short at setup. A press spends the
 * gems and adds the coins, or opens the missing-gems dialog with this tile as listener.
 */
using UnityEngine;
using TMPro;

// A gem shop tile that swaps gems for coins; short of gems, it opens the missing-gems dialog.
public class CoinPack : MonoBehaviour, MissingGemsDialogue.MissingGemsListener
{
    ShopManager.CoinPackData data;

    public TextMeshProUGUI rewardText, costText;
    ShopManager callback;

    public void Initialize(ShopManager callback, ShopManager.CoinPackData data) {
        this.data = data;
        this.callback = callback;
        rewardText.text = data.coins.FormatToString();
        costText.text = data.costGems.FormatToString();
        costText.color = CoinCounter.instance.CanPurchaseWithGems(data.costGems) ? Color.white : VariableReferences.redTextColor;
    }

    public void OnButtonPressed() {
        AudioController.instance.PlayButtonClick();
        // The result of GemPurchase decides the branch: coins are added and the packs refreshed
        // only when it returns true.
        if (CoinCounter.instance.GemPurchase(data.costGems)) {
            CoinCounter.instance.AddCoins(data.coins);
            callback.UpdateCoinPacks();
            AudioController.instance.PlayPurchaseCoins();
        } else {
            callback.missingGems.Show(this, data.costGems);
        }
    }

    /// <summary>
    /// Called after gems are bought through the missing-gems dialog; it only refreshes the packs
    /// and does not retry this purchase.
    /// </summary>
    public void OnGemsPurchased() {
        callback.UpdateCoinPacks();
    }

    public void OnMissingGemsShowingShop() { }
}

/*
 * Show stores the listener and the shortfall, prices it in gems and opens the popup. The purchase
 * button either spends the gems for exactly the missing coins, or hides and opens the gem shop.
 * Hiding plays a click, and OnDialogueHidden tells the listener the popup closed.
 */
using UnityEngine;
using TMPro;

// The "not enough coins" popup: shows the missing coins and sells them for gems.
public class MissingCoinsDialogue : Dialogue
{
    public interface MissingCoinsListener
    {
        void OnCoinsPurchased();
        void OnMissingCoinsHide();
    }

    public TextMeshProUGUI missingCoinsText, gemCostText;
    public int coinsPerGem;

    private MissingCoinsListener listener;
    private int missingCoins;
    private int gemCost;

    public void Show(MissingCoinsListener listener, int missingCoins)
    {
        this.listener = listener;
        this.missingCoins = missingCoins;
        // The float cast keeps the division from flooring: 250 missing coins at 100 coins per gem
        // gives 2.5, rounded up to 3 gems; coinsPerGem must be positive.
        gemCost = Mathf.CeilToInt((float)missingCoins / coinsPerGem);

        missingCoinsText.text = missingCoins.FormatToString();
        gemCostText.text = gemCost.FormatToString();
        if (CoinCounter.instance.CanPurchaseWithGems(gemCost))
        {
            gemCostText.color = Color.white;
        }
        else
        {
            gemCostText.color = VariableReferences.redTextColor;
        }

        AudioController.instance.PlayMissingCoins();
        base.Show();
    }

    public override void Hide()
    {
        AudioController.instance.PlayButtonClick();
        base.Hide();
    }

    #region Dialogue callbacks
    protected override void OnDialogueShown() { }

    protected override void OnDialogueHidden()
    {
        listener.OnMissingCoinsHide();
    }
    #endregion

    public void OnPurchaseButtonPressed()
    {
        if (CoinCounter.instance.GemPurchase(gemCost))
        {
            CoinCounter.instance.AddCoins(missingCoins);
            AudioController.instance.PlayPurchaseCoins();
            // The listener hears of the coins before Hide runs, and the new balance is saved to
            // the cloud.
            listener.OnCoinsPurchased();
            GamePreferences.Instance.SaveDataToCloud();
            Hide();
        }
        else
        {
            // The popup is hidden first, then the gem shop is asked for.
            Hide();
            GameStateManager.Instance.OnShowGemShop();
        }
    }
}

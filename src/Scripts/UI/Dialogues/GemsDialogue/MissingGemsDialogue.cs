/*
 * Shows how many gems the player lacks for a price and, while the dialog blocks the way, polls
 * CoinCounter every tenth of a second. Once the wallet holds the price, it calls the listener's
 * OnGemsPurchased and closes. The shop button instead tells the listener, closes and opens the gem
 * shop. If the dialog stops blocking first, the poll ends without calling the listener.
 */
using System.Collections;
using UnityEngine;
using TMPro;

// The "not enough gems" popup: shows the missing gems, leads to the gem shop and tells its
// listener once the wallet holds the price.
public class MissingGemsDialogue : Dialogue
{
    public interface MissingGemsListener
    {
        void OnGemsPurchased();
        void OnMissingGemsShowingShop();
    }

    public TextMeshProUGUI missingGemsText;

    private MissingGemsListener listener;
    private int gems;

    public void Show(MissingGemsListener listener, int gems)
    {
        this.listener = listener;
        this.gems = gems;
        // The shortfall is the price minus the gems held: a price of 500 with 120 held shows
        // "380".
        missingGemsText.text = (gems - CoinCounter.instance.gems).FormatToString();

        AudioController.instance.PlayMissingCoins();
        base.Show();
        StartCoroutine(ListenForGemUpdates());
    }

    public override void Hide()
    {
        AudioController.instance.PlayButtonClick();
        base.Hide();
    }

    #region Dialogue callbacks
    protected override void OnDialogueShown() { }
    protected override void OnDialogueHidden() { }
    #endregion

    private IEnumerator ListenForGemUpdates()
    {
        while (isBlockingWay && !CoinCounter.instance.CanPurchaseWithGems(gems))
        {
            yield return new WaitForSeconds(0.1f);
        }

        // This is checked again because the loop also exits when the dialog was closed another
        // way, and only a still-open dialog reports a purchase.
        if (isBlockingWay)
        {
            listener.OnGemsPurchased();
            Hide();
        }
    }

    public void OnShopButtonPressed()
    {
        listener.OnMissingGemsShowingShop();
        Hide();
        GameStateManager.Instance.OnShowGemShop();
    }
}

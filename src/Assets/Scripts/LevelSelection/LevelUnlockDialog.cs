/*
 * Shows a level's preview in one of two states and sells the locked levels for coins.
 * ShowPreviewDialog stores the calling level and its price. A purchase either charges the coins
 * and tells that level, or opens the missing-coins dialogue with this dialog as its listener, and
 * this dialog recolours the price once coins are bought.
 */
using TMPro;
using UnityEngine;

// The level-select preview: a locked level with its coin price, or a level still in development.
public class LevelUnlockDialog : Dialogue, MissingCoinsDialogue.MissingCoinsListener
{
    public TextMeshProUGUI levelNameText;
    public TextMeshProUGUI costText;
    public GameObject purchaseState;
    public GameObject inDevelopmentState;
    public MissingCoinsDialogue missingCoins;

    private AdventureLevel caller;
    private int unlockCost;

    public void ShowDevelopmentPreview(AdventureLevel.Levels level)
    {
        // The key is the enum name in lower case, so a value named Hills would look up
        // level_name_hills.
        levelNameText.text = LocalizationService.Instance.GetTextByKey("level_name_" + level.ToString().ToLower());
        purchaseState.SetActive(false);
        inDevelopmentState.SetActive(true);
        Show();
    }

    public void ShowPreviewDialog(AdventureLevel caller, AdventureLevel.Levels level, int unlockCost)
    {
        this.caller = caller;
        this.unlockCost = unlockCost;
        levelNameText.text = LocalizationService.Instance.GetTextByKey("level_name_" + level.ToString().ToLower());
        inDevelopmentState.SetActive(false);
        purchaseState.SetActive(true);
        UpdateCost();
        Show();
    }

    private void UpdateCost()
    {
        costText.text = unlockCost.FormatToString();
        // The price is white when the player has enough coins and red otherwise; OnCoinsPurchased
        // runs this again.
        costText.color = CoinCounter.instance.CanPurchaseWithCoins(unlockCost) ? Color.white : VariableReferences.redTextColor;
    }

    public void OnPurchaseButtonPressed()
    {
        if (CoinCounter.instance.CoinPurchase(unlockCost))
        {
            caller.OnPurchaseSuccessfull();
            Hide();
        }
        else
        {
            // Only the shortfall is passed on, and this dialog is not hidden here.
            missingCoins.Show(this, CoinCounter.instance.GetMissingCoins(unlockCost));
        }
    }

    public void OnCoinsPurchased()
    {
        UpdateCost();
    }

    public void OnMissingCoinsHide()
    {
    }

    protected override void OnDialogueShown()
    {
    }

    protected override void OnDialogueHidden()
    {
    }
}

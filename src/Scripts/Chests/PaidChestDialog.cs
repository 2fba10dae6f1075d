/*
 * Confirmation dialog for buying a PaidChest with gems. Show stores the chest and fills the title,
 * icon, coin range, customization previews and rarity disc. Buying charges the gems, builds a
 * Chest from the paid chest's rewards, opens the reveal screen and saves to the cloud. When gems
 * are short, it opens the missing gems dialog, which calls back through the listener methods.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PaidChestDialog : Dialogue, MissingGemsDialogue.MissingGemsListener
{
    public Image chestIcon;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI coinRewardText;
    public ChestDialogueCustomizations customizations;

    // Purchase
    [HideInInspector]
    public PaidChest chest;
    public TextMeshProUGUI costText;
    public MissingGemsDialogue missingGemsDialog;
    public ChestRevealScreen chestRevealScreen;

    public GameObject commonDisc;
    public GameObject rareDisc;
    public GameObject legendaryDisc;

    /// <summary>
    /// The chest must be stored before Initialize, which reads every field from it.
    /// </summary>
    public void Show(PaidChest chest)
    {
        this.chest = chest;
        AudioController.instance.PlayButtonClick();
        Initialize();
        base.Show();
    }

    private void Initialize()
    {
        UpdateCostColor();
        titleText.text = LocalizationService.Instance.GetTextByKey(chest.type.ToString());
        this.chestIcon.sprite = chest.chestIcon;
        // Shows the coin reward as a range, formatted as "min - max".
        coinRewardText.text = chest.minCoinsReward.FormatToString() + " - " + chest.maxCoinsReward.FormatToString();
        customizations.Initialize(chest.customizationsReward);

        // Silver shows the common disc, gold the rare disc and diamond the legendary disc. Each
        // case also turns off the other two discs.
        switch (chest.type)
        {
            case PaidChest.Type.chest_silver:
                commonDisc.SetActive(true);
                rareDisc.SetActive(false);
                legendaryDisc.SetActive(false);
                break;
            case PaidChest.Type.chest_gold:
                commonDisc.SetActive(false);
                rareDisc.SetActive(true);
                legendaryDisc.SetActive(false);
                break;
            case PaidChest.Type.chest_diamond:
                commonDisc.SetActive(false);
                rareDisc.SetActive(false);
                legendaryDisc.SetActive(true);
                break;
        }
    }

    public override void Hide()
    {
        AudioController.instance.PlayButtonClick();
        base.Hide();
        // chest is null after this, so UpdateCostColor and the purchase handler need a new Show
        // before they run again.
        chest = null;
    }

    protected override void OnDialogueHidden()
    {

    }

    protected override void OnDialogueShown()
    {

    }

    /// <summary>
    /// Called by the missing gems dialog after gems are bought, so the cost color can turn white
    /// once the balance covers the price.
    /// </summary>
    public void OnGemsPurchased()
    {
        UpdateCostColor();
    }

    private void UpdateCostColor()
    {
        costText.text = chest.purchaseCost.FormatToString();
        if (CoinCounter.instance.CanPurchaseWithGems(chest.purchaseCost))
        {
            costText.color = Color.white;
        }
        else
        {
            costText.color = VariableReferences.redTextColor;
        }
    }

    /// <summary>
    /// Closes this dialog when the missing gems dialog moves on to the shop.
    /// </summary>
    public void OnMissingGemsShowingShop()
    {
        Hide();
    }

    public void OnPurchaseButtonPressed()
    {
        if (CoinCounter.instance.CanPurchaseWithGems(chest.purchaseCost))
        {
            AudioController.instance.PlayChestItemCollected();
            AudioController.instance.PlayButtonClick();

            // Gems are charged before the reveal screen opens and before the cloud save, so the
            // save includes the new balance.
            CoinCounter.instance.GemPurchase(chest.purchaseCost);
            Chest chestSetup = new Chest();
            chestSetup.customizationsReward = chest.customizationsReward;
            chestSetup.chestOpened = chest.chestIconOpened;
            chestSetup.guaranteedReward = chest.guaranteedReward;
            chestSetup.minCoinReward = chest.minCoinsReward;
            chestSetup.maxCoinReward = chest.maxCoinsReward;

            chestRevealScreen.ShowScreen(chestSetup, -1);
            GamePreferences.Instance.SaveDataToCloud();
            Hide();
        }
        else
        {
            missingGemsDialog.Show(this, chest.purchaseCost);
        }
    }
}

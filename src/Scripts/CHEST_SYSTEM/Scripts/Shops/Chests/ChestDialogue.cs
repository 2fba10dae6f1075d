/*
 * Drives one chest dialogue in several modes: buying a shop chest with tickets, unlocking a
 * purchased chest, opening an unlocking chest at once with gems, or showing read-only details of
 * the free and VIP daily chests. Each Show mode first plays the click and shows the dialogue,
 * stores the chest references, fills the reward ranges and enables at most one of the three action
 * buttons. The action handlers check the currency, call into ChestManager, PurchasedChestManager
 * or PurchasedChest, hide on success and save to the cloud. Looping coroutines mirror a timer text
 * once per second until Hide stops them.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChestDialogue : Dialogue, MissingCoinsDialogue.MissingCoinsListener, MissingGemsDialogue.MissingGemsListener
{
    [Header("Texts")]
    public ChestDialogueCustomizations customizations;
    public Image chestIcon;
    public TextMeshProUGUI chestText, timeText, coinsText, gemsText, purchaseButtonText, unlockButtonText, openNowButtonText;
    public TooltipHint purchaseHint, slotsFullHint, unlockingHint;
    public GameObject purchaseButton, unlockButton, openNowButton;
    public GameObject coinRewards, gemRewards;
    [Header("Other Linkers")]
    public ChestManager manager;
    public PurchasedChestManager purchasedManager;
    private string purchaseTimeStamp;
    public int elapsedHours, elapsedMinutes, elapsedSeconds;

    private Chest chest;
    private PurchasedChest purchasedChest;

    public void Show()
    {
        AudioController.instance.PlayButtonClick();
        base.Show();
    }

    /// <summary>
    /// StopAllCoroutines here is what ends the endless UpdateTimeRemaining and CountDown loops.
    /// Only chest is cleared; purchasedChest keeps its last value.
    /// </summary>
    public void Hide()
    {
        AudioController.instance.PlayButtonClick();
        base.Hide();
        purchaseHint.Reset();
        slotsFullHint.Reset();
        unlockingHint.Reset();
        chest = null;
        StopAllCoroutines();
    }

    #region Dialogue callbacks
    protected override void OnDialogueShown() { }
    protected override void OnDialogueHidden() { }
    #endregion

    #region Show Modes
    /// <summary>
    /// Needs both references set before Initialize runs, because OnUnlockChest later goes through
    /// purchasedChest.manager; only the unlock button is shown.
    /// </summary>
    public void ShowUnlockChest(Chest chest, PurchasedChest purchasedChest)
    {
        Show();
        this.chest = chest;
        this.purchasedChest = purchasedChest;
        Initialize();
        SetUnlockCost();
        purchaseButton.SetActive(false);
        unlockButton.SetActive(true);
        openNowButton.SetActive(false);
    }

    /// <summary>
    /// purchasedChest is not set here, so only OnPurchaseChest is valid from this mode.
    /// </summary>
    public void ShowPurchase(Chest chest)
    {
        Show();
        this.chest = chest;
        Initialize();
        SetTicketCost();
        purchaseButton.SetActive(true);
        unlockButton.SetActive(false);
        openNowButton.SetActive(false);
    }

    /// <summary>
    /// Daily chests bypass Initialize and leave this.chest untouched, and no action button is
    /// shown; the remaining time is copied from the chest's own timer text every second.
    /// </summary>
    public void ShowFromFreeChest(DailyChest chest)
    {
        Show();

        customizations.Initialize(chest.customizationsRewards);
        chestText.text = LocalizationService.Instance.GetTextByKey("free_chest");
        chestIcon.sprite = chest.chestClosedIcon;

        // A zero maximum hides the coin row; otherwise the text is the minimum and maximum joined
        // by " - ".
        if (chest.maxCoinReward == 0)
        {
            coinRewards.gameObject.SetActive(false);
            coinsText.text = "0";
        }
        else
        {
            coinRewards.gameObject.SetActive(true);
            coinsText.text = chest.minCoinReward.FormatToString() + " - " + chest.maxCoinReward.FormatToString();
        }

        if (chest.maxGemReward == 0)
        {
            gemRewards.gameObject.SetActive(false);
            gemsText.text = "0";
        }
        else
        {
            gemRewards.gameObject.SetActive(true);
            gemsText.text = chest.minGemReward.FormatToString() + " - " + chest.maxGemReward.FormatToString();
        }


        purchaseButton.SetActive(false);
        unlockButton.SetActive(false);
        openNowButton.SetActive(false);

        StartCoroutine(UpdateTimeRemaining(chest.timerText));
    }

    public void ShowFromVipChest(VipChest chest)
    {
        Show();

        customizations.Initialize(chest.customizationsRewards);
        // The name is written now and again after 0.1 s of scaled time, so it is rewritten even if
        // something else set chestText in between.
        StartCoroutine(UpdateTheChestName());
        chestText.text = LocalizationService.Instance.GetTextByKey("vip_daily_chest");
        chestIcon.sprite = chest.chestClosedIcon;

        if (chest.maxCoinReward == 0)
        {
            coinRewards.gameObject.SetActive(false);
            coinsText.text = "0";
        }
        else
        {
            coinRewards.gameObject.SetActive(true);
            coinsText.text = chest.minCoinReward.FormatToString() + " - " + chest.maxCoinReward.FormatToString();
        }

        if (chest.maxGemReward == 0)
        {
            gemRewards.gameObject.SetActive(false);
            gemsText.text = "0";
        }
        else
        {
            gemRewards.gameObject.SetActive(true);
            gemsText.text = chest.minGemReward.FormatToString() + " - " + chest.maxGemReward.FormatToString();
        }


        purchaseButton.SetActive(false);
        unlockButton.SetActive(false);
        openNowButton.SetActive(false);

        timeText.text = LocalizationService.Instance.GetTextByKey("chest_unavailable");
    }

    IEnumerator UpdateTheChestName()
    {
        yield return new WaitForSeconds(0.1f);
        chestText.text = LocalizationService.Instance.GetTextByKey("vip_daily_chest");
    }

    /// <summary>
    /// Never ends by itself; each pass copies the source text, so the dialogue lags the source by
    /// up to one second.
    /// </summary>
    IEnumerator UpdateTimeRemaining(TextMeshProUGUI text)
    {
        while (true)
        {
            timeText.text = text.text;
            yield return new WaitForSeconds(1);
        }
    }

    public void ShowOpenNow(Chest chest, PurchasedChest purchasedChest)
    {
        Show();
        this.chest = chest;
        this.purchasedChest = purchasedChest;
        Initialize();
        SetOpenNowCostColor();
        purchaseButton.SetActive(false);
        unlockButton.SetActive(false);
        openNowButton.SetActive(true);
        purchaseTimeStamp = DateTime.Now.ToString();
        // CountDown needs purchasedChest's unlocked state to be set up, because it reads that
        // state's timer text.
        StartCoroutine(CountDown());
    }

    #endregion

    #region Setters
    /// <summary>
    /// Requires chest to be non-null; the chest type name doubles as the localization key for the
    /// title.
    /// </summary>
    private void Initialize()
    {
        customizations.Initialize(chest.customizationsReward);
        chestText.text = LocalizationService.Instance.GetTextByKey(chest.type.ToString());
        chestIcon.sprite = chest.chestClosed;

        if (chest.maxCoinReward == 0)
        {
            coinRewards.gameObject.SetActive(false);
            coinsText.text = "0";
        }
        else
        {
            coinRewards.gameObject.SetActive(true);
            coinsText.text = chest.minCoinReward.FormatToString() + " - " + chest.maxCoinReward.FormatToString();
        }

        if (chest.maxGemReward == 0)
        {
            gemRewards.gameObject.SetActive(false);
            gemsText.text = "0";
        }
        else
        {
            gemRewards.gameObject.SetActive(true);
            gemsText.text = chest.minGemReward.FormatToString() + " - " + chest.maxGemReward.FormatToString();
        }

        timeText.text = chest.timeText.text;
    }

    /// <summary>
    /// An unaffordable cost only turns the text red; the purchase button stays active and
    /// OnPurchaseChest checks again.
    /// </summary>
    private void SetTicketCost()
    {
        purchaseButtonText.text = chest.cost.FormatToString();
        if (TicketCounter.instance.CanPurchase(chest.cost))
        {
            purchaseButtonText.color = Color.white;
        }
        else
        {
            purchaseButtonText.color = VariableReferences.redTextColor;
        }
    }

    private void SetUnlockCost()
    {
    }

    private void SetOpenNowCostColor()
    {
        openNowButtonText.text = chest.instantOpenCost.FormatToString();
        if (CoinCounter.instance.CanPurchaseWithGems(chest.instantOpenCost))
        {
            openNowButtonText.color = Color.white;
        }
        else
        {
            openNowButtonText.color = VariableReferences.redTextColor;
        }
    }

    /// <summary>
    /// Tickets are deducted only when the chest is affordable and a slot is free. A failed check
    /// shows the matching hint and keeps the dialogue open. The cloud save runs on every path,
    /// including failures.
    /// </summary>
    public void OnPurchaseChest()
    {
        if (TicketCounter.instance.CanPurchase(chest.cost))
        {
            if (purchasedManager.IsSlotAvailable())
            {
                TicketCounter.instance.Purchase(chest.cost);
                manager.UpdateChests();
                purchasedManager.OnChestPurchased(chest);
                Hide();
            }
            else
            {
                slotsFullHint.Show();
            }
        }
        else
        {
            purchaseHint.Show();
        }
        GamePreferences.Instance.SaveDataToCloud();
    }

    public void OnUnlockChest()
    {
        if (purchasedChest.manager.CanUnlockNewChest())
        {
            // The unlock time is stored as local-time text, which ChestUnlockedState later reads
            // back with DateTime.Parse to compute the countdown.
            purchasedChest.OnChestUnlocked(DateTime.Now.ToString());
            purchasedChest.manager.UpdateChestsCoinsPurchased();
            AudioController.instance.PlayChestItemCollected();
            Hide();
        }
        else
        {
            unlockingHint.Show();
        }
        GamePreferences.Instance.SaveDataToCloud();
    }

    public void OnOpenNowChest()
    {
        // With enough gems, the cost is taken before the chest opens. Otherwise the missing-gems
        // dialogue gets this object as its listener and later calls OnGemsPurchased or
        // OnMissingGemsShowingShop.
        if (CoinCounter.instance.CanPurchaseWithGems(chest.instantOpenCost))
        {
            CoinCounter.instance.GemPurchase(chest.instantOpenCost);
            purchasedChest.OnChestOpenedNow();
            AudioController.instance.PlayChestItemCollected();
            purchasedChest.manager.UpdateChestsGemPurchased();
            AudioController.instance.PlayButtonClick();
            Hide();
        }
        else
        {
            purchasedChest.manager.missingGems.Show(this, chest.instantOpenCost);
        }
        GamePreferences.Instance.SaveDataToCloud();
    }

    //Missing gems dialogue callback
    public void OnGemsPurchased()
    {
        // The dialogue stays open, so the cost is recoloured to turn white once the new gem total
        // covers it.
        SetOpenNowCostColor();
        purchasedChest.manager.UpdateChestsGemPurchased();
        GamePreferences.Instance.SaveDataToCloud();
    }

    //Missing gems dialogue callback
    public void OnMissingGemsShowingShop()
    {
        Hide();
    }

    //Missing coins dialogue callback
    public void OnCoinsPurchased()
    {
        SetUnlockCost();
        purchasedChest.manager.UpdateChestsCoinsPurchased();
        GamePreferences.Instance.SaveDataToCloud();
    }

    //Missing coins dialogue callback
    public void OnMissingCoinsHide()
    {
        Hide();
    }

    /// <summary>
    /// The cost is recoloured every second because ChestUnlockedState lowers chest.instantOpenCost
    /// as the unlock timer runs down.
    /// </summary>
    IEnumerator CountDown()
    {
        while (true)
        {
            timeText.text = purchasedChest.unlockedState.timeText.text;
            SetOpenNowCostColor();
            yield return new WaitForSeconds(1);
        }
    }

    #endregion
}

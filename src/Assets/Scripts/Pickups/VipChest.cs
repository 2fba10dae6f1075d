/*
 * Drives the VIP chest's countdown and its opening. A coroutine started in Start rewrites the
 * timer text ten times a second. On each pass it also toggles the available and unavailable chest
 * objects from the VIP status and the time since the saved chest timestamp. Pressing the available
 * chest builds a Chest from the inspector reward ranges and hands it to the reveal screen;
 * pressing the locked one opens the chest dialogue.
 */
using TMPro;
using UnityEngine;

// The VIP daily chest: like DailyChest, but it opens only for VIP players.
public class VipChest : MonoBehaviour
{
    public ChestRevealScreen chestRevealScreen;
    public ChestDialogue chestDialog;

    public GameObject unavailableChest;
    public GameObject availableChest;

    public Sprite chestClosedIcon;
    public Sprite chestOpenedIcon;

    public TextMeshProUGUI timerText;

    public int hours;
    public int minutes;
    public int minCoinReward;
    public int maxCoinReward;
    public int minGemReward;
    public int maxGemReward;
    public int minFreeGiftCoins;
    public int maxFreeGiftCoins;

    public bool shouldShowFreeGift = false;

    public Chest.CustomizationReward[] customizationsRewards;

    private void Start()
    {
        StartCoroutine(CountDownTimer());
    }

    private System.Collections.IEnumerator CountDownTimer()
    {
        // The loop runs until the object is disabled or destroyed, either of which stops its
        // coroutines.
        while (true)
        {
            timerText.text = GetRemainingTime();
            yield return new WaitForSeconds(0.1f);
        }
    }

    private string GetRemainingTime()
    {
        // Without VIP the chest stays locked, and the text shows a localized notice in place of a
        // time.
        if (!GamePreferences.Instance.IsVipPurchased())
        {
            unavailableChest.SetActive(true);
            availableChest.SetActive(false);
            return LocalizationService.Instance.GetTextByKey("chest_unavailable");
        }

        var timeStamp = GamePreferences.Instance.GetVipChestTimeStamp();
        if (string.IsNullOrEmpty(timeStamp))
        {
            // With no saved timestamp, the last opening is taken as three days ago. Any cooldown
            // under 72 hours is then already over, so the chest opens.
            timeStamp = System.DateTime.Now.AddDays(-3).ToString();
        }

        var prevTime = System.DateTime.Parse(timeStamp);
        var hm = new System.TimeSpan(hours, minutes, 0);
        var futureTime = prevTime.Add(hm);
        // For example, a 24:00 cooldown with a stamp saved 10 hours ago leaves 14 hours.
        var timeRemaining = futureTime.Subtract(System.DateTime.Now);
        var remainingTime = string.Empty;
        if (timeRemaining.TotalSeconds <= 0)
        {
            remainingTime = remainingTime.FormatTime(0, 0, 0);
            unavailableChest.SetActive(false);
            availableChest.SetActive(true);
        }
        else
        {
            remainingTime = remainingTime.FormatTime(timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
            unavailableChest.SetActive(true);
            availableChest.SetActive(false);
        }

        return remainingTime;
    }

    public void OnAvailableChestPressed()
    {
        if (!GamePreferences.Instance.IsVipPurchased())
        {
            return;
        }

        Chest chest = new Chest();
        chest.minCoinReward = minCoinReward;
        chest.maxCoinReward = maxCoinReward;
        chest.minGemReward = minGemReward;
        chest.maxGemReward = maxGemReward;
        chest.minFreeGiftCoins = minFreeGiftCoins;
        chest.maxFreeGiftCoins = maxFreeGiftCoins;
        chest.customizationsReward = customizationsRewards;
        chest.chestOpened = chestOpenedIcon;
        chest.shouldShowGift = shouldShowFreeGift;
        chestRevealScreen.ShowScreen(chest, -3);
    }

    public void OnUnavailableChestPressed()
    {
        chestDialog.ShowFromVipChest(this);
    }
}

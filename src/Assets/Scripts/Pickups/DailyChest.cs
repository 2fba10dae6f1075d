/*
 * Shows the free chest's countdown and switches between the locked and unlocked chest objects
 * every 0.1 s. The chest unlocks hours and minutes after the stored timestamp. Opening an
 * available chest builds a Chest from the inspector reward ranges and passes it to the reveal
 * screen, and a locked chest opens the chest dialog instead.
 */
using TMPro;
using UnityEngine;

public class DailyChest : MonoBehaviour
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

    [Header("Elapsed Time Testing")]
    public int elapsedHours;
    public int elapsedMinutes;
    public int elapsedSeconds;

    private void Start()
    {
        StartCoroutine(CountDownTimer());
    }

    private System.Collections.IEnumerator CountDownTimer()
    {
        while (true)
        {
            timerText.text = GetRemainingTime();
            // Uses scaled time, so the refresh slows down along with Time.timeScale.
            yield return new WaitForSeconds(0.1f);
        }
    }

    private string GetRemainingTime()
    {
        var timeStamp = GamePreferences.Instance.GetFreeChestTimeStamp();
        if (string.IsNullOrEmpty(timeStamp))
        {
            // With no stored timestamp, the time is treated as three days ago. For example, with
            // hours 4 the unlock time is 68 hours in the past, so the chest shows as available.
            timeStamp = System.DateTime.Now.AddDays(-3).ToString();
        }

        var prevTime = System.DateTime.Parse(timeStamp);
        var hm = new System.TimeSpan(hours, minutes, 0);
        var futureTime = prevTime.Add(hm);
        var currentTime = System.DateTime.Now.Add(new System.TimeSpan(elapsedHours, elapsedMinutes, elapsedSeconds));
        var timeRemaining = futureTime.Subtract(currentTime);
        var remainingTime = string.Empty;
        if (timeRemaining.TotalSeconds <= 0)
        {
            remainingTime = remainingTime.FormatTime(0, 0, 0);
            // Besides returning the text, this keeps exactly one of the two chest objects active.
            unavailableChest.SetActive(false);
            availableChest.SetActive(true);
        }
        else
        {
            // Hours is the 0–23 component, so waits of a day or more do not show their whole days.
            remainingTime = remainingTime.FormatTime(timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
            unavailableChest.SetActive(true);
            availableChest.SetActive(false);
        }

        return remainingTime;
    }

    public void OnAvailableChestPressed()
    {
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
        chestRevealScreen.ShowScreen(chest, -2);
    }

    public void OnUnavailableChestPressed()
    {
        chestDialog.ShowFromFreeChest(this);
    }
}

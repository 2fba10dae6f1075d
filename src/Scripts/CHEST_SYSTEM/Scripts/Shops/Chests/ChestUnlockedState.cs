/*
 * Runs the countdown of an unlocking chest. Every second it recomputes the remaining time from the
 * saved unlock stamp, fills the icon by progress and lowers the gem cost to open now. It opens the
 * chest through the callback once time runs out.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChestUnlockedState : MonoBehaviour
{
    public TextMeshProUGUI timeText, openNowCostText;
    public Image iconBW, icon;
    private Chest chest;
    private PurchasedChest callback;
    private string purchaseTimeStamp;
    public float progress;
    /// <summary>
    /// These values are added to the current time, so positive values make the countdown run ahead
    /// by that amount.
    /// </summary>
    public int elapsedHours, elapsedMinutes, elapsedSeconds;

    public void Initialize(PurchasedChest callback, Chest chest, string timeStamp)
    {
        this.callback = callback;
        gameObject.SetActive(true);
        this.chest = chest;
        icon.sprite = chest.chestClosed;
        iconBW.sprite = chest.chestClosedBW;
        GetComponent<Image>().sprite = chest.GetComponent<Image>().sprite;
        SetCostColor();
        timeText.text = chest.timeText.text;
        purchaseTimeStamp = timeStamp;
        print("Purchase stamp: " + purchaseTimeStamp);
        StartCoroutine(CountDown());
    }

    public void SetCostColor()
    {
        openNowCostText.text = chest.instantOpenCost.FormatToString();
        if (CoinCounter.instance.CanPurchaseWithGems(chest.instantOpenCost))
        {
            openNowCostText.color = Color.white;
        }
        else
        {
            openNowCostText.color = VariableReferences.redTextColor;
        }
    }

    public void OnButtonPressed()
    {
        callback.manager.chestDialogue.ShowOpenNow(chest, callback);
    }

    IEnumerator CountDown()
    {
        while (true)
        {
            timeText.text = GetRemainingTime();
            yield return new WaitForSeconds(1);
        }
    }

    private string GetRemainingTime()
    {
        // Unlock ends at stamp plus chest.hours:minutes. Example: a 2 h chest with 30 min left
        // gives progress 0.75, and with openNowCostGems 40 the cost is ceil(0.25 × 40) = 10.
        // ChestDialogue shows this cost.
        var purchaseDateTime = DateTime.Parse(purchaseTimeStamp);
        var chestUnlockTime = new TimeSpan(chest.hours, chest.minutes, 0);
        var desiredTimeStamp = purchaseDateTime.Add(chestUnlockTime);
        var currentTimeStamp = DateTime.Now.Add(new TimeSpan(elapsedHours, elapsedMinutes, elapsedSeconds));
        var remainingTime = desiredTimeStamp.Subtract(currentTimeStamp);

        progress = Mathf.Clamp01(1 - ((float)remainingTime.TotalSeconds / (float)chestUnlockTime.TotalSeconds));
        icon.fillAmount = progress;
        chest.instantOpenCost = Mathf.CeilToInt(Mathf.Clamp01(1 - progress) * chest.openNowCostGems);

        SetCostColor();
        string text = string.Empty;
        // At zero or below, the chest is opened through the callback, its manager is updated and
        // the text shows zero time.
        if (remainingTime.TotalSeconds <= 0)
        {
            callback.OnChestOpenedNow();
            callback.manager.UpdateChestsGemPurchased();
            text = text.FormatTime(0, 0, 0);
        }
        else
        {
            text = text.FormatTime(remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
        }

        return text;
    }
}

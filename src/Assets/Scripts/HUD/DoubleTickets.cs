/*
 * Drives the double-tickets panel. Gem purchases, the periodic VIP bonus and rewarded videos all
 * extend one stored expiry timestamp through OnPurchaseSuccessful. A 0.1 s real-time loop
 * refreshes the countdown, the gem-cost colour and the VIP button. The slider sets the minutes and
 * derives their gem cost from a quadratic. Timestamps are saved as DateTime.ToString text and read
 * back with DateTime.Parse. The elapsed testing fields shift "now" in the displayed countdowns and
 * in the VIP cooldown check.
 */
using UnityEngine;
using TMPro;
using System;
using UnityEngine.UI;

public class DoubleTickets : MonoBehaviour, MissingGemsDialogue.MissingGemsListener, AdManager.RewardedVideoCallback
{
    public VipDialog vipDialog;

    public MissingGemsDialogue missingGems;

    public TextMeshProUGUI timeToAdd;
    public TextMeshProUGUI gemCost;
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI vipButtonText;

    public Image vipButtonImage;
    public Sprite vipDisabled;
    public Sprite vipEnabled;
    public Sprite vipInactive;

    public Slider slider;
    public TooltipHint videoAdHint;

    public int videoAdMinuteReward;
    public int vipMinuteReward;
    /// <summary>
    /// The VIP bonus can be claimed once per vipIntervalHours, counted from the stored claim time.
    /// </summary>
    public int vipIntervalHours;

    [Header("Elapsed Time Testing")]
    public int elapsedHours;
    public int elapsedMinutes;
    public int elapsedSeconds;

    private int costInGems;
    private int minutesToAdd;
    private bool canPlaySound = true;

    public void Start()
    {
        StartCoroutine(UpdateTicketCounterTime());
        // Called once with the slider's starting value so the minute and cost labels are filled
        // before any drag.
        OnTicketAmountChanged(slider.value);
    }

    private System.Collections.IEnumerator UpdateTicketCounterTime()
    {
        while (true)
        {
            UpdateGemCostColor();
            timeText.text = GetRemainingTime();
            UpdateVipButton();
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    private void UpdateVipButton()
    {
        if (GamePreferences.Instance.IsVipPurchased())
        {
            UpdateVipTimer();
        }
        else
        {
            vipButtonImage.sprite = vipInactive;
            vipButtonText.text = "+" + vipMinuteReward + " " + LocalizationService.Instance.GetTextByKey("time_minutes_long") + " / " + vipIntervalHours + LocalizationService.Instance.GetTextByKey("time_hours_short");
        }
    }

    private void UpdateVipTimer()
    {
        var timeStamp = GamePreferences.Instance.GetVipDoubleTicketsTimeStamp();
        if (string.IsNullOrEmpty(timeStamp))
        {
            vipButtonImage.sprite = vipEnabled;
            vipButtonText.text = "+" + vipMinuteReward + " " + LocalizationService.Instance.GetTextByKey("time_minutes_long");
        }
        else
        {
            var prevTime = DateTime.Parse(timeStamp);
            // The VIP timestamp records the last claim, so the bonus becomes available again at
            // that time plus the interval.
            var tf = new TimeSpan(vipIntervalHours, 0, 0);
            var futureTime = prevTime.Add(tf);
            var currentTime = System.DateTime.Now.Add(new System.TimeSpan(elapsedHours, elapsedMinutes, elapsedSeconds));
            var timeRemaining = futureTime.Subtract(currentTime);
            if (timeRemaining.TotalSeconds <= 0)
            {
                vipButtonImage.sprite = vipEnabled;
                vipButtonText.text = "+" + vipMinuteReward + " " + LocalizationService.Instance.GetTextByKey("time_minutes_long");
            }
            else
            {
                vipButtonImage.sprite = vipDisabled;
                // Uses the Hours component, which runs 0–23, unlike the TotalHours used in
                // GetRemainingTime.
                var remainingTime = string.Empty.FormatTime(timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
                vipButtonText.text = "+" + vipMinuteReward + " " + LocalizationService.Instance.GetTextByKey("time_minutes_long") + " / " + remainingTime;
            }
        }
    }

    public void OnTicketAmountChanged(float amount)
    {
        // Limits the tick sound to once per 0.1 s of scaled time while the slider is dragged.
        if (canPlaySound)
        {
            StartCoroutine(SoundEffectDelay());
        }
        
        minutesToAdd = Mathf.RoundToInt(amount);
        timeToAdd.text = "+" + minutesToAdd.FormatToString() + " " + LocalizationService.Instance.GetTextByKey("time_minutes_long");
        costInGems = CalculateGemCost(minutesToAdd);
        gemCost.text = costInGems.FormatToString();

        UpdateGemCostColor();
    }

    private System.Collections.IEnumerator SoundEffectDelay()
    {
        AudioController.instance.PlaySliderTick();
        canPlaySound = false;
        yield return new WaitForSeconds(0.1f);
        canPlaySound = true;
    }

    private int CalculateGemCost(int x)
    {
        var a = -0.039346404f;
        var b = 10.208497f;
        var c = -0.05882353f;
        // For example, x = 60 gives -141.65 + 612.51 - 0.06 = 470.80, which rounds to 471. x = 0
        // rounds to 0.
        return Mathf.RoundToInt(a * x * x + b * x + c);
    }

    private string GetRemainingTime()
    {
        var remainingTime = string.Empty;
        var timeStamp = GamePreferences.Instance.GetDoubleTicketsTimeStamp();
        if (string.IsNullOrEmpty(timeStamp))
        {
            return remainingTime.FormatTime(0, 0, 0);
        }

        // This timestamp is an expiry time, unlike the VIP one, so the remaining time is that time
        // minus now.
        var prevTime = DateTime.Parse(timeStamp);
        var currentTime = System.DateTime.Now.Add(new System.TimeSpan(elapsedHours, elapsedMinutes, elapsedSeconds));
        var timeRemaining = prevTime.Subtract(currentTime);
        if (timeRemaining.TotalSeconds <= 0)
        {
            remainingTime = remainingTime.FormatTime(0, 0, 0);
            // Clearing an expired timestamp makes the next purchase start from now instead of
            // extending a time already in the past.
            GamePreferences.Instance.SetDoubleTicketsTimeStamp(string.Empty);
        }
        else
        {
            // TotalHours keeps whole days in the hour field. For example, 1 day 2 h is shown as 26
            // hours.
            remainingTime = remainingTime.FormatTime((int)timeRemaining.TotalHours, timeRemaining.Minutes, timeRemaining.Seconds);
        }

        return remainingTime;
    }

    public static bool IsTicketDoublerActivated()
    {
        var timeStamp = GamePreferences.Instance.GetDoubleTicketsTimeStamp();
        if (string.IsNullOrEmpty(timeStamp))
        {
            return false;
        }

        var prevTime = DateTime.Parse(timeStamp);
        // Compares against the real clock, without the testing offset.
        var timeRemaining = prevTime.Subtract(System.DateTime.Now);
        return timeRemaining.TotalSeconds > 0;
    }

    private void UpdateGemCostColor()
    {
        if (CoinCounter.instance.CanPurchaseWithGems(costInGems))
        {
            gemCost.color = Color.white;
        }
        else
        {
            gemCost.color = VariableReferences.redTextColor;
        }
    }

    public void OnPurchaseDoubleTicketTimeWithGems()
    {
        AudioController.instance.PlayButtonClick();

        if (CoinCounter.instance.CanPurchaseWithGems(costInGems))
        {
            CoinCounter.instance.GemPurchase(costInGems);
            OnPurchaseSuccessful(minutesToAdd, 0);
            UpdateGemCostColor();
        }
        else
        {
            // Opens the missing-gems dialog with this object as listener, and OnGemsPurchased
            // recolours the cost once gems arrive.
            missingGems.Show(this, costInGems);
        }
    }

    void OnPurchaseSuccessful(int mins, int secs)
    {
        var timeStamp = GamePreferences.Instance.GetDoubleTicketsTimeStamp();
        if (string.IsNullOrEmpty(timeStamp))
        {
            // With no active expiry, the new time starts from now.
            timeStamp = System.DateTime.Now.ToString();
        }

        var prevTime = DateTime.Parse(timeStamp);
        var timeToAdd = new TimeSpan(0, mins, secs);
        // An active expiry is extended. For example, an expiry of 10:00 plus 30 minutes becomes
        // 10:30.
        var futureTime = prevTime.Add(timeToAdd);
        GamePreferences.Instance.SetDoubleTicketsTimeStamp(futureTime.ToString());
        AudioController.instance.PurchaseTime();

        GamePreferences.Instance.SaveDataToCloud();
    }

    public void OnGemsPurchased()
    {
        UpdateGemCostColor();
    }

    public void OnMissingGemsShowingShop() { }

    public void OnVipButtonPressed()
    {
        AudioController.instance.PlayButtonClick();

        if (GamePreferences.Instance.IsVipPurchased())
        {
            var timeStamp = GamePreferences.Instance.GetVipDoubleTicketsTimeStamp();
            if (string.IsNullOrEmpty(timeStamp))
            {
                OnPurchaseSuccessful(vipMinuteReward, 0);
                // Records the claim time, which starts the next VIP cooldown.
                GamePreferences.Instance.SetVipDoubleTicketsTimeStamp(System.DateTime.Now.ToString());
            }
            else
            {
                var prevTime = DateTime.Parse(timeStamp);
                TimeSpan tf = new TimeSpan(vipIntervalHours, 0, 0);
                var futureTime = prevTime.Add(tf);
                var currentTime = System.DateTime.Now.Add(new System.TimeSpan(elapsedHours, elapsedMinutes, elapsedSeconds));
                var timeRemaining = futureTime.Subtract(currentTime);
                // During the cooldown, a press does nothing.
                if (timeRemaining.TotalSeconds <= 0)
                {
                    OnPurchaseSuccessful(vipMinuteReward, 0);
                    GamePreferences.Instance.SetVipDoubleTicketsTimeStamp(System.DateTime.Now.ToString());
                }
            }
        }
        else
        {
            vipDialog.Show();
        }
    }

    public void OnVideoAdButtonPressed()
    {
        AudioController.instance.PlayButtonClick();
        if (AdManager.instance.IsRewardedVideoLoaded(AdManager.doubleTicketsTimePlacement))
        {
            AdManager.instance.ShowRewardedVideoAd(this, AdManager.doubleTicketsTimePlacement);
        }
        else
        {
            videoAdHint.Show();
        }
    }

    public void OnVideoClosedFinished()
    {
        // Without a VIP claim timestamp the video gives exactly videoAdMinuteReward minutes.
        // Otherwise it adds another 30 seconds.
        if (string.IsNullOrEmpty(GamePreferences.Instance.GetVipDoubleTicketsTimeStamp()))
        {
            OnPurchaseSuccessful(videoAdMinuteReward, 0);
        }
        else
        {
            OnPurchaseSuccessful(videoAdMinuteReward, 30);
        }
    }
}

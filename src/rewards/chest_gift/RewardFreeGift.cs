/*
 * Offers a free coin gift behind a rewarded video ad. Initialize rolls the amount, and the button
 * shows the ad if one is loaded or shows a hint otherwise. The ad's close callback then switches
 * the owning slot to coins.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class RewardFreeGift : MonoBehaviour, AdManager.RewardedVideoCallback
{
    public int minChestReward;
    public int maxChestReward;
    public float maxChestPercentageReward;
    public TooltipHint notLoadedHint;

    RewardSlot callback;
    public int freeGiftCoinReward;

    public void Initialize(RewardSlot callback, Chest chest)
    {
        this.callback = callback;
    
        // The int Random.Range excludes its max, and the result rounds to the nearest hundred, for
        // example 1249 gives 12.49, then 12, then 1200.
        int reward = Random.Range(chest.minFreeGiftCoins, chest.maxFreeGiftCoins);
        reward = Mathf.RoundToInt((float)reward / 100.0f) * 100;
        freeGiftCoinReward = reward;
    }

    public void OnButtonPressed()
    {
        print("Free gift pressed");
        if (AdManager.instance.IsRewardedVideoLoaded(AdManager.chestGiftPlacement))
        {
            notLoadedHint.Hide();
            AdManager.instance.ShowRewardedVideoAd(this, AdManager.chestGiftPlacement);
        }
        else
        {
            notLoadedHint.Show(); 
        }
    }

    public void OnVideoClosedFinished()
    {
        // Queues the slot update through UnityMainThreadDispatcher so it runs on Unity's main
        // thread rather than inside the ad callback.
        UnityMainThreadDispatcher.Instance().Enqueue(Delay());
    }

    IEnumerator Delay()
    {
        callback.OnFreeGiftRecieved(freeGiftCoinReward);
        yield return null;
    }
}

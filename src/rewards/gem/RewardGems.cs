/*
 * Rolls a gem amount within the chest's range, shows it, and adds it to the gem counter when the
 * slot saves the reward.
 */
using UnityEngine;
using TMPro;

public class RewardGems : MonoBehaviour 
{
    public TextMeshProUGUI amountText;
    RewardSlot callback;

    int rewardAmount;

    public void Initialize(RewardSlot callback, Chest chest) 
    {
        this.callback = callback;

        // The +1 makes maxGemReward inclusive, since the int Random.Range excludes its max.
        int amount = Random.Range(chest.minGemReward, chest.maxGemReward + 1);

        amountText.text = amount.FormatToString();
        rewardAmount = amount;
    }

    public void SaveCollectedGems()
    {
        CoinCounter.instance.AddGems(rewardAmount);
    }

    public void OnButtonPressed()
    {
        callback.OnCollectReward();
    }
}

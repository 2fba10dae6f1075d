/*
 * Shows one coin reward, either drawn from a chest's range or a fixed free gift, and adds it to
 * the coin counter on request; its button hands control back to the RewardSlot that set it up.
 */
using UnityEngine;
using TMPro;

public class RewardCoins : MonoBehaviour 
{
    public TextMeshProUGUI amountText;
    RewardSlot callback;

    int rewardAmount;

    public void Initialize(RewardSlot callback, Chest chest) 
    {
        this.callback = callback;

        // The int overload of Random.Range never returns its upper bound, so the +1 lets
        // maxCoinReward itself be drawn: a min of 10 and a max of 20 give 10 to 20.
        int amount = Random.Range(chest.minCoinReward, chest.maxCoinReward + 1);

        amountText.text = amount.FormatToString();
        rewardAmount = amount;
    }

    public void InitializeFreeGift(RewardSlot callback, int coins)
    {
        this.callback = callback;

        amountText.text = coins.FormatToString();
        rewardAmount = coins;
    }

    public void SaveCollectedCoins()
    {
        CoinCounter.instance.AddCoins(rewardAmount);
    }

    public void OnButtonPressed()
    {
        callback.OnCollectReward();
    }
}

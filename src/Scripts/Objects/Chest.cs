/*
 * Represents a chest slot. It shows its ticket cost, coloured red when TicketCounter cannot cover
 * it, together with a localized unlock duration, and opens the manager's chest dialogue when
 * pressed. Start and RefreshChest run the same setup, while UpdateChest only recolours the cost.
 * ChestMeta holds a chest's state, type and time stamp, and CustomizationReward pairs a rarity
 * with its chance values.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.Events;

public class Chest : MonoBehaviour
{
    public Type type;
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI costText; //cost in tickets
    public int hours;
    public int minutes;
    public int cost; //cost in tickets
    public int openNowCostGems;
    public int minCoinReward;
    public int maxCoinReward;
    public int minGemReward;
    public int maxGemReward;
    public int minFreeGiftCoins;
    public int maxFreeGiftCoins;

    public Sprite chestClosed;
    public Sprite chestClosedBW;
    public Sprite chestOpened;
    public int instantOpenCost;
    public bool shouldShowGift;

    [HideInInspector]
    public ItemRarity guaranteedReward;

    public CustomizationReward[] customizationsReward;

    [HideInInspector]
    public ChestManager manager;

    public class ChestMeta
    {
        public enum State { EMPTY, PURCHASED, UNLOCKING, OPENED }
        public State state;
        public Type type;
        public string timeStamp;
    }

    public enum Type { chest_wooden, chest_bronze, chest_silver, chest_gold, chest_diamond }

    void Start()
    {
        costText.text = cost.FormatToString();
        // Resetting on every refresh puts instantOpenCost back to the configured gem price.
        instantOpenCost = openNowCostGems;
        SetCostColor();
        SetTime();
    }

    public void RefreshChest()
    {
        costText.text = cost.FormatToString();
        instantOpenCost = openNowCostGems;
        SetCostColor();
        SetTime();
    }

    void SetTime()
    {
        string hourText = hours + " " + LocalizationService.Instance.GetTextByKey("time_hours_short");
        string minuteText = minutes + " " + LocalizationService.Instance.GetTextByKey("time_minutes_short");
        // Example: 0 h 30 m shows only minutes, and 2 h 0 m shows only hours. 2 h 30 m joins both,
        // using the shortest unit labels with no space between number and label.
        if (hours == 0)
        {
            timeText.text = minuteText;
        }
        else if (minutes == 0)
        {
            timeText.text = hourText;
        }
        else
        {
            hourText = hours + string.Empty + LocalizationService.Instance.GetTextByKey("time_hours_shortest");
            minuteText = minutes + string.Empty + LocalizationService.Instance.GetTextByKey("time_minutes_shortest");
            timeText.text = hourText + " " + minuteText;
        }
    }

    void SetCostColor()
    {
        if (!TicketCounter.instance.CanPurchase(cost))
        {
            costText.color = VariableReferences.redTextColor;
        }
        else
        {
            costText.color = Color.white;
        }
    }

    public void UpdateChest()
    {
        // Only the colour depends on the ticket balance, so the text and time are left as they
        // are.
        SetCostColor();
    }

    public void OnButtonPressed()
    {
        manager.ShowChestDialogue(this);
    }

    [System.Serializable]
    public class CustomizationReward
    {
        public ItemRarity rarity;
        public float chance;
        public int displayChance;
    }
}

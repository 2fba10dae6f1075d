/*
 * Displays a bought but not yet unlocking chest in a slot and opens the chest dialogue in unlock
 * mode when pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChestPurchasedState : MonoBehaviour
{
    public TextMeshProUGUI timeText, unlockCost;
    public Image icon;
    public Animator animator;
    private Chest chest;
    private PurchasedChest callback;

    /// <summary>
    /// Stores the owning PurchasedChest, activates the slot and plays Show. OnButtonPressed later
    /// reaches the dialogue through this callback's manager.
    /// </summary>
    public void OnChestPurchased(PurchasedChest callback, Chest chest)
    {
        this.callback = callback;
        transform.parent.gameObject.SetActive(true);
        animator.Play("Show");
        Initialize(chest);
    }

    public void Initialize(Chest chest)
    {
        this.chest = chest;
        icon.sprite = chest.chestClosedBW;
        timeText.text = chest.timeText.text;
    }

    public void SetCostColor()
    {
    }

    public void OnButtonPressed()
    {
        callback.manager.chestDialogue.ShowUnlockChest(chest, callback);
    }
}

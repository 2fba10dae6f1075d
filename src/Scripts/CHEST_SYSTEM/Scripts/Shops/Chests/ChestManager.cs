/*
 * Owns the five shop chests and rebuilds the five purchased slots from saved slot metadata. Start
 * and RefreshManager do the same work: each shop chest is pointed back at this manager, and each
 * slot's state is replayed into its PurchasedChest. UpdateChests refreshes all shop chests after a
 * purchase, and ShowChestDialogue opens the purchase dialogue.
 */
using UnityEngine;

public class ChestManager : MonoBehaviour
{
    public Chest chest1, chest2, chest3, chest4, chest5;
    public ChestDialogue chestDialogue;
    public PurchasedChestManager purchasedManager;


    void Start()
    {
        chest1.manager = this;
        chest2.manager = this;
        chest3.manager = this;
        chest4.manager = this;
        chest5.manager = this;


        // Slot numbers 1 to 5 are the GamePreferences slot keys and pair with
        // purchasedManager.chest1 to chest5.
        LoadChestSlot(1, purchasedManager.chest1);
        LoadChestSlot(2, purchasedManager.chest2);
        LoadChestSlot(3, purchasedManager.chest3);
        LoadChestSlot(4, purchasedManager.chest4);
        LoadChestSlot(5, purchasedManager.chest5);
    }

    public void RefreshManager()
    {
        chest1.manager = this;
        chest2.manager = this;
        chest3.manager = this;
        chest4.manager = this;
        chest5.manager = this;


        LoadChestSlot(1, purchasedManager.chest1);
        LoadChestSlot(2, purchasedManager.chest2);
        LoadChestSlot(3, purchasedManager.chest3);
        LoadChestSlot(4, purchasedManager.chest4);
        LoadChestSlot(5, purchasedManager.chest5);
    }

    private void LoadChestSlot(int index, PurchasedChest purchasedChest)
    {
        var meta = GamePreferences.Instance.GetChestSlotMeta(index);
        var chest = GetChestFromMeta(meta);
        // States replay cumulatively: PURCHASED only buys, UNLOCKING also unlocks with the saved
        // time stamp so the countdown resumes, and OPENED also opens. Any other state leaves the
        // slot untouched.
        if (meta.state == Chest.ChestMeta.State.PURCHASED)
        {
            purchasedChest.OnChestPurchased(purchasedManager, chest);
        }
        else if (meta.state == Chest.ChestMeta.State.UNLOCKING)
        {
            purchasedChest.OnChestPurchased(purchasedManager, chest);
            purchasedChest.OnChestUnlocked(meta.timeStamp);
        }
        else if (meta.state == Chest.ChestMeta.State.OPENED)
        {
            purchasedChest.OnChestPurchased(purchasedManager, chest);
            purchasedChest.OnChestUnlocked(meta.timeStamp);
            purchasedChest.OnChestOpenedNow();
        }
    }

    /// <summary>
    /// An unknown chest type is logged and falls back to chest1, so bad metadata loads as the
    /// wooden chest.
    /// </summary>
    private Chest GetChestFromMeta(Chest.ChestMeta meta)
    {
        switch (meta.type)
        {
            case Chest.Type.chest_wooden:
                return chest1;
            case Chest.Type.chest_bronze:
                return chest2;
            case Chest.Type.chest_silver:
                return chest3;
            case Chest.Type.chest_gold:
                return chest4;
            case Chest.Type.chest_diamond:
                return chest5;
            default:
                print("Failed to load chest from meta: can't identify the chest type");
                return chest1;
        }
    }

    public void UpdateChests()
    {
        chest1.UpdateChest();
        chest2.UpdateChest();
        chest3.UpdateChest();
        chest4.UpdateChest();
        chest5.UpdateChest();
    }

    public void ShowChestDialogue(Chest chest)
    {
        chestDialogue.ShowPurchase(chest);
    }
}

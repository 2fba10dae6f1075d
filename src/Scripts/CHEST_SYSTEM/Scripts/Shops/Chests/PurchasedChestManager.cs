/*
 * Fills and queries five chest slots by their saved states rather than by the slot objects. A
 * bought chest goes into the first EMPTY slot, in order chest1 to chest5. A new unlock is refused
 * while any slot is UNLOCKING. The two Update methods refresh the slots' cost colors.
 */
using UnityEngine;

// The chest bar: five slots that take bought ticket chests; only one chest unlocks at a time.
public class PurchasedChestManager : MonoBehaviour
{
    public PurchasedChest chest1, chest2, chest3, chest4, chest5;
    public ChestDialogue chestDialogue;
    public MissingGemsDialogue missingGems;

    private PurchasedChest[] slots;

    void Awake()
    {
        slots = new PurchasedChest[] { chest1, chest2, chest3, chest4, chest5 };
        for (int i = 0; i < slots.Length; i++)
        {
            // Slots are numbered from 1, so chest3 saves under index 3; GetState must not run
            // before this Awake.
            slots[i].index = i + 1;
        }
    }

    private Chest.ChestMeta.State GetState(PurchasedChest slot)
    {
        return GamePreferences.Instance.GetChestSlotMeta(slot.index).state;
    }

    public bool IsSlotAvailable()
    {
        foreach (var slot in slots)
        {
            if (GetState(slot) == Chest.ChestMeta.State.EMPTY)
            {
                return true;
            }
        }
        return false;
    }

    public void OnChestPurchased(Chest chest)
    {
        // With no EMPTY slot the chest is placed nowhere; IsSlotAvailable tells this ahead of
        // time.
        foreach (var slot in slots)
        {
            if (GetState(slot) == Chest.ChestMeta.State.EMPTY)
            {
                slot.OnChestPurchased(this, chest);
                return;
            }
        }
    }

    public bool CanUnlockNewChest()
    {
        foreach (var slot in slots)
        {
            if (GetState(slot) == Chest.ChestMeta.State.UNLOCKING)
            {
                return false;
            }
        }
        return true;
    }

    public void UpdateChestsCoinsPurchased()
    {
        foreach (var slot in slots)
        {
            // Every slot's purchased state is refreshed, whatever its saved state.
            slot.purchasedState.SetCostColor();
        }
    }

    public void UpdateChestsGemPurchased()
    {
        foreach (var slot in slots)
        {
            if (GetState(slot) == Chest.ChestMeta.State.UNLOCKING)
            {
                slot.unlockedState.SetCostColor();
            }
        }
    }
}

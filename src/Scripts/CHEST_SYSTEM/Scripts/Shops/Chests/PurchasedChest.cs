/*
 * Moves one chest slot through purchased, unlocking and opened. Each step saves the new state
 * under the slot's index, then shows the matching state object. OnChestPurchased must come first,
 * since it stores the chest that later saves and states read. The manager reads the saved state to
 * find free slots and a running unlock.
 */
using UnityEngine;

// One slot of the chest bar: shows its chest as purchased, unlocking or opened and saves that state.
public class PurchasedChest : MonoBehaviour
{
    public ChestPurchasedState purchasedState;
    public ChestUnlockedState unlockedState;
    public ChestOpenedState openedState;
    public ChestRevealScreen chestRevealScreen;

    [HideInInspector]
    public PurchasedChestManager manager;
    [HideInInspector]
    public int index;

    private Chest chest;
    private string timeStamp;

    public void OnChestPurchased(PurchasedChestManager manager, Chest chest)
    {
        this.manager = manager;
        this.chest = chest;
        // A new chest starts with an empty time stamp, so the saved PURCHASED meta carries none.
        timeStamp = string.Empty;
        SaveState(Chest.ChestMeta.State.PURCHASED);

        unlockedState.gameObject.SetActive(false);
        openedState.gameObject.SetActive(false);
        purchasedState.gameObject.SetActive(true);
        purchasedState.OnChestPurchased(this, chest);
    }

    public void OnChestUnlocked(string timeStamp)
    {
        this.timeStamp = timeStamp;
        SaveState(Chest.ChestMeta.State.UNLOCKING);

        purchasedState.gameObject.SetActive(false);
        unlockedState.Initialize(this, chest, timeStamp);
    }

    public void OnChestOpenedNow()
    {
        // The stamp stored when unlocking is kept and saved again with OPENED.
        SaveState(Chest.ChestMeta.State.OPENED);

        unlockedState.gameObject.SetActive(false);
        openedState.gameObject.SetActive(true);
        openedState.Initialize(this, chest);
    }

    public void OnOpenedChestPressed()
    {
        openedState.gameObject.SetActive(false);
        chestRevealScreen.ShowScreen(chest, index);
    }

    private void SaveState(Chest.ChestMeta.State state)
    {
        Chest.ChestMeta meta = new Chest.ChestMeta();
        meta.state = state;
        meta.type = chest.type;
        meta.timeStamp = timeStamp;
        GamePreferences.Instance.SetChestSlot(index, meta);
    }
}

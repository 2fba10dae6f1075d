/*
 * Refreshes each listed chest and then reloads each ChestManager, so slots are rebuilt from saved
 * metadata.
 */
using UnityEngine;

public class ChestScreenRefresher : MonoBehaviour
{
    public Chest[] Chests;
    public ChestManager[] ChestManagers;

    public void UpdateScreen()
    {
        foreach(var chest in Chests)
        {
            chest.RefreshChest();
        }

        foreach (var chestManager in ChestManagers)
        {
            chestManager.RefreshManager();
        }
    }
}

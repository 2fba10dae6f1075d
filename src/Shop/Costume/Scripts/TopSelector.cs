/*
 * Builds the scrolling list of costume tops and passes selections between the scroll view and the
 * costume manager. Initialize must be called first. It stores the manager and player, creates one
 * CostumeTop for each complete costume with unlocked ones first, and then gives the scroll view
 * the item count, the starting index and the unlocked count. The scroll view calls back through
 * OnItemPressed and OnSelectedIndexChanged, and the latter looks up the chosen entry in the tops
 * array built here.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TopSelector : MonoBehaviour, ItemListScrollView.ScrollEventReciever {

    public CostumeTop prefab;
    public Transform itemList;
    public ItemListScrollView itemScroll;

    CustomizationPlayerController player;
    [HideInInspector] public CostumeManager costumeManager;
    /// <summary>
    /// -1 means no starting index has been chosen yet: Initialize falls back to 0, and
    /// OnItemPressed treats the first press as setting it.
    /// </summary>
    int initialSelectedIndex = -1;
    CostumeTop[] tops;
    /// <summary>
    /// Count of unlocked, complete costumes, which occupy the first positions of tops.
    /// </summary>
    int unlockedNumber;

    public void Initialize(CostumeManager costumeManager, CustomizationPlayerController player) {
        this.costumeManager = costumeManager;
        this.player = player;

        PopulateItems();

        if(initialSelectedIndex == -1) {
            initialSelectedIndex = 0;
        }

        itemScroll.Initialize(this, tops.Length, initialSelectedIndex, unlockedNumber);
    }

    void PopulateItems() {
        Dictionary<PlayerCostumeSetting, bool> costumes = new Dictionary<PlayerCostumeSetting, bool>();
        foreach(PlayerCostumeSetting costume in PlayerCustomizations.Instance.costumes) {
            // A costume counts as available only if it is unlocked or default rarity and all four
            // torso and arm parts are set, so incomplete costumes are flagged false. A costume
            // listed twice makes Add throw.
            costumes.Add(costume, (GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeTop.costumePart) || costume._CostumeRarity == ItemRarity.DEFAULT) && (costume._Torso != null && costume._Shoulder != null && costume._ForearmBack != null && costume._ForearmFront != null));
        }

        var sorted = from item in costumes orderby item.Value descending select item;
        var unlockedCostumes = from item in sorted where item.Value.Equals(true) orderby item.Key._CostumeRarity select item;
        unlockedNumber = unlockedCostumes.Count();
        var lockedCostumes = from item in sorted where item.Value.Equals(false) orderby item.Key._CostumeRarity select item;
        // Unlocked costumes come first, and each group is ordered by rarity.
        var newCostumes = unlockedCostumes.Concat(lockedCostumes).ToDictionary(item => item.Key, item => item.Value);

        List<CostumeTop> items = new List<CostumeTop>();
        int j = 0;
        for(int i = 0; i < newCostumes.Count(); i++) {
            PlayerCostumeSetting costume = newCostumes.ElementAt(i).Key;
            // Incomplete costumes are skipped, and j counts only created items so their indices
            // stay contiguous.
            if(costume._Torso != null && costume._Shoulder != null && costume._ForearmBack != null && costume._ForearmFront != null) {
                items.Add(CreateItem(j, costume));
                j++;
            }
        }
        tops = items.ToArray();
    }

    CostumeTop CreateItem(int index, PlayerCostumeSetting costume) {
        CostumeTop newItem = Instantiate(prefab, itemList).GetComponent<CostumeTop>();
        bool isCurrentTop = GamePreferences.Instance.GetCostumeTop().Equals(costume._CostumeTag);
        newItem.Initialize(index, this, null, costume, costumeManager.GetRarityBack(costume), isCurrentTop);
        return newItem;
    }

    public void UpdateSelected(CostumeTop top) {
        for(int i = 0; i < tops.Length; i++) {
            if(tops[i].costume._CostumeTag.Equals(top.costume._CostumeTag)) {
                tops[i].SetSelected();
                break;
            }
        }
    }

    public void OnItemPressed(int index) {
        if(initialSelectedIndex == -1) {
            initialSelectedIndex = index;
        }
        else {
            AudioController.instance.PlayPageSwoosh();
            itemScroll.SetSelectedIndex(index);
        }
    }
    public void OnSelectedIndexChanged(int index) {
        AudioController.instance.PlayPageSwoosh();
        costumeManager.OnCostumeTopSelected(tops[index]);
    }
}

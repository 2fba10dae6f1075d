/*
 * Builds the head carousel from the costumes: unlocked ones first, each group ordered by rarity,
 * with one CostumeHead item per costume that has a head. The scroll view gets the item count, the
 * start index and the unlocked count. It answers through OnItemPressed and OnSelectedIndexChanged,
 * and the second passes the chosen head to CostumeManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The head carousel: every costume with a head, unlocked ones first.
public class HeadSelector : MonoBehaviour, ItemListScrollView.ScrollEventReciever {

    public CostumeHead prefab;
    public Transform itemList;
    public ItemListScrollView itemScroll;

    [HideInInspector] public CostumeManager costumeManager;
    /// <summary>
    /// This stays -1 until set. A first OnItemPressed while it is -1 only stores its index, without
    /// sound or scrolling, and Initialize falls back to 0.
    /// </summary>
    int initialSelectedIndex = -1;
    CostumeHead[] heads;
    int unlockedNumber;

    public void Initialize(CostumeManager costumeManager, CustomizationPlayerController player) {
        this.costumeManager = costumeManager;

        PopulateItems();

        if(initialSelectedIndex == -1) {
            initialSelectedIndex = 0;
        }

        itemScroll.Initialize(this, heads.Length, initialSelectedIndex, unlockedNumber);
    }

    void PopulateItems() {
        Dictionary<PlayerCostumeSetting, bool> costumes = new Dictionary<PlayerCostumeSetting, bool>();
        foreach(PlayerCostumeSetting costume in PlayerCustomizations.Instance.costumes) {
            // The value is true only for a costume with a head, so a headless one sorts among the
            // locked and is skipped when items are made.
            costumes.Add(costume, (GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeHead.costumePart) || costume._CostumeRarity == ItemRarity.DEFAULT) && costume._Head != null);
        }

        var sorted = from item in costumes orderby item.Value descending select item;
        var unlockedCostumes = from item in sorted where item.Value.Equals(true) orderby item.Key._CostumeRarity select item;
        // Every costume counted here has a head and gets an item, so the first unlockedNumber
        // entries of heads are the unlocked ones.
        unlockedNumber = unlockedCostumes.Count();
        var lockedCostumes = from item in sorted where item.Value.Equals(false) orderby item.Key._CostumeRarity select item;
        var newCostumes = unlockedCostumes.Concat(lockedCostumes).ToDictionary(item => item.Key, item => item.Value);

        List<CostumeHead> items = new List<CostumeHead>();
        // j counts only created items, so indices stay 0, 1, 2 and so on even when a costume is
        // skipped.
        int j = 0;
        for(int i = 0; i < newCostumes.Count(); i++) {
            PlayerCostumeSetting costume = newCostumes.ElementAt(i).Key;
            if(costume._Head != null) {
                items.Add(CreateItem(j, costume));
                j++;
            }
        }
        heads = items.ToArray();
    }

    CostumeHead CreateItem(int index, PlayerCostumeSetting costume) {
        CostumeHead newItem = Instantiate(prefab, itemList).GetComponent<CostumeHead>();
        bool isCurrentHead = GamePreferences.Instance.GetCostumeHead().Equals(costume._CostumeTag);
        newItem.Initialize(index, this, null, costume, costumeManager.GetRarityBack(costume), isCurrentHead);
        return newItem;
    }

    public void UpdateSelected(CostumeHead head) {
        for(int i = 0; i < heads.Length; i++) {
            // Heads are matched by costume tag rather than by reference, so a CostumeHead from
            // elsewhere marks the list item of the same costume; only the first match is marked.
            if(heads[i].costume._CostumeTag.Equals(head.costume._CostumeTag)) {
                heads[i].SetSelected();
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
        costumeManager.OnCostumeHeadSelected(heads[index]);
    }
}

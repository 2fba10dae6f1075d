/*
 * Builds the hat list for the customization screen and passes scroll selections to CostumeManager.
 * Initialize stores its collaborators, creates one CostumeHat per costume that has a hat, sets up
 * the empty-hat entry, and gives the scroll view its counts. Unlocked hats come first, and each
 * group is ordered by rarity. Scroll index 0 stands for no hat, and index n maps to hats[n-1]. The
 * callbacks rely on costumeManager and hats, which Initialize fills.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HatSelector : MonoBehaviour, ItemListScrollView.ScrollEventReciever
{
    public CostumeHat prefab;
    public Transform itemList;
    [HideInInspector]
    public CostumeManager costumeManager;
    CustomizationPlayerController player;
    public ItemListScrollView itemScroll;

    CostumeHat[] hats;
    public EmptyHat emptyHat;
    int unlockedNumber;
    int initialSelectedIndex = -1;

    public void Initialize(CostumeManager costumeManager, CustomizationPlayerController player) {
        this.costumeManager = costumeManager;
        this.player = player;
        PopulateItems();

        // The empty entry starts selected when the saved hat is the "null" tag.
        emptyHat.Initialize(this, GamePreferences.Instance.GetCostumeHat().Equals("null"));
        if ( initialSelectedIndex == -1 )
        {
            initialSelectedIndex = 0;
        }
        // The counts add one for the empty slot: with 4 hats of which 2 are unlocked, the scroll
        // view gets 5 items, 3 of them unlocked.
        itemScroll.Initialize(this,hats.Length+1, initialSelectedIndex, unlockedNumber + 1);
    }

    void PopulateItems() {
        Dictionary<PlayerCostumeSetting, bool> unlockedStates = new Dictionary<PlayerCostumeSetting, bool>();

        foreach(PlayerCostumeSetting costume in PlayerCustomizations.Instance.costumes) {
            // A costume counts as unlocked if its hat part is unlocked or its rarity is DEFAULT,
            // and only if it has a hat; Dictionary.Add throws on a duplicate costume.
            unlockedStates.Add(costume, (GamePreferences.Instance.IsCostumePartUnlocked(costume,CostumeHat.costumePart) || costume._CostumeRarity.Equals(ItemRarity.DEFAULT)) && costume._Hat != null);
        }

        var itemsInit = unlockedStates.OrderByDescending(item=>item.Value);
        var unlockedItems = itemsInit.Where(item=>item.Value.Equals(true));

        // OrderBy on the rarity enum's integer value sorts each group, and concatenating the
        // groups keeps unlocked hats ahead of locked ones.
        unlockedItems = unlockedItems.OrderBy(item=>(int)item.Key._CostumeRarity);
        unlockedNumber = unlockedItems.Count();
       
        var lockedItems = itemsInit.Where(item=>item.Value.Equals(false));
        lockedItems = lockedItems.OrderBy(item=>(int)item.Key._CostumeRarity);

        var allItems = unlockedItems.Concat(lockedItems).ToDictionary(item => item.Key, item => item.Value);
        
        List<CostumeHat> hatsList = new List<CostumeHat>();
        
        int index = 0;

        // Hats are numbered from 1, leaving 0 for the empty slot; costumes without a hat are
        // skipped and do not use up a number.
        for (int i = 0; i < allItems.Count(); i++) {
            PlayerCostumeSetting costume = allItems.ElementAt(i).Key;
            if ( costume._Hat != null ) {
                hatsList.Add(CreateItem(index + 1, costume));
                index++;
            }
        }

        hats = hatsList.ToArray();
    }

    CostumeHat CreateItem(int index, PlayerCostumeSetting costume) {
        CostumeHat hat = Instantiate(prefab, itemList).GetComponent<CostumeHat>();
        // The item is marked selected when the saved hat tag equals this costume's tag.
        bool selected = GamePreferences.Instance.GetCostumeHat().Equals(costume._CostumeTag);
        
        hat.Initialize(index,this, null, costume, costumeManager.GetRarityBack(costume), selected );
        return hat;
    }

    /// <summary>
    /// A null hat selects the empty entry again; otherwise the first hat with a matching costume
    /// tag is marked selected.
    /// </summary>
    public void UpdateSelected(CostumeHat hat) {
        if ( hat == null ){
            emptyHat.Initialize(this,true);
        }
        else
        for (int h = 0; h < hats.Length; h++) {
            if ( hats[h].costume._CostumeTag.Equals(hat.costume._CostumeTag) ) {
                hats[h].SetSelected();
                break;
            }
        }
    }


    public void OnItemPressed(int index) 
    {
        print ("HAT SELECTOR: Selected index: " + index );
        // While initialSelectedIndex is still -1, a press only records the starting index. After
        // that, a press deselects the empty entry if no hat is selected and moves the scroll view.
        if ( initialSelectedIndex == -1 )
        {
            initialSelectedIndex = index;
        }
        else
        {
            if ( costumeManager.selectedHat == null )
            {
                emptyHat.OnDeselected();
            }
            itemScroll.SetSelectedIndex(index);
        }
    }

    public void OnSelectedIndexChanged(int index)
    {
        AudioController.instance.PlayPageSwoosh();
        // Index 0 removes the hat; a positive index selects hats[index-1], so index 2 selects
        // hats[1]. Negative indexes do nothing.
        if ( index == 0 ) 
        {
            costumeManager.OnCostumeHatDeselected(null);
        }
        else if ( index > 0 )
        {
            if ( costumeManager.selectedHat == null )
            {
                emptyHat.OnDeselected();
            }
            costumeManager.OnCostumeHatSelected(hats[index-1]);
        }
        
    }
}

/*
 * Builds the costume-bottom items for the customization screen and passes selections on to
 * CostumeManager. Initialize stores its collaborators and runs PopulateItems. PopulateItems ranks
 * every costume with unlocked ones first, each group ordered by rarity value, and creates one item
 * per costume that has bottom, thigh, shin and foot parts. The item count, starting index and
 * unlocked count then go to the scroll view. The scroll view calls back through OnItemPressed and
 * OnSelectedIndexChanged, whose indices are positions in the bottoms array.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BottomSelector : MonoBehaviour, ItemListScrollView.ScrollEventReciever
{
    public CostumeBottom prefab;
    public Transform itemList;
    public ItemListScrollView itemScroll;

    CustomizationPlayerController player;

    [HideInInspector]
    public CostumeManager costumeManager;

    CostumeBottom[] bottoms;
    int unlockedNumber;
    /// <summary>
    /// Stays -1 until the first OnItemPressed call records an index. If none has been recorded by
    /// the end of PopulateItems, Initialize falls back to 0.
    /// </summary>
    int initialSelectedIndex = -1;

    public void Initialize(CostumeManager costumeManager, CustomizationPlayerController player)
    {
        this.costumeManager = costumeManager;
        this.player = player;
        PopulateItems();
        if (initialSelectedIndex == -1)
        {
            initialSelectedIndex = 0;
        }

        itemScroll.Initialize(this, bottoms.Length, initialSelectedIndex, unlockedNumber);     
    }

    void PopulateItems()
    {

        Dictionary<PlayerCostumeSetting, bool> unlockStateCostumes = new Dictionary<PlayerCostumeSetting, bool>();

        //getting map of costumes to their unlock state
        foreach (var costume in PlayerCustomizations.Instance.costumes)
        {
            // A costume counts as unlocked when its bottom part is unlocked or its rarity is
            // DEFAULT, and only if all four leg parts exist. Add throws if the costumes list holds
            // the same costume twice.
            unlockStateCostumes.Add(costume, ((GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeBottom.costumePart) ||
                costume._CostumeRarity is ItemRarity.DEFAULT) && costume._Bottom != null && costume._Thigh != null && costume._Shin != null 
                && costume._Foot != null));
        }

        //order by ready to purchase and unlocked first and then order by rarity
        var sortedByUnlockState = from item in unlockStateCostumes
                                  orderby item.Value descending
                                  select item;
        var unlockedCostumes = from item in sortedByUnlockState
                               where item.Value.Equals(true)
                               select item;
        var sortedUnlockedCostumes = from item in unlockedCostumes
                                     orderby (int)item.Key._CostumeRarity
                                     select item;
        // Count enumerates the deferred query. The result is the number of unlocked entries, which
        // Initialize passes to the scroll view.
        unlockedNumber = unlockedCostumes.Count();
        var lockedCostumes = from item in sortedByUnlockState
                             where item.Value.Equals(false)
                             select item;
        var sortedLockedCostumes = from item in lockedCostumes
                                   orderby (int)item.Key._CostumeRarity
                                   select item;
        // Unlocked entries come first, then locked ones, each group ordered by ascending rarity
        // value. OrderBy is stable, so costumes of equal rarity keep their list order.
        var sorted = (sortedUnlockedCostumes.Concat(sortedLockedCostumes)).ToDictionary(item => item.Key, item => item.Value);

        List<CostumeBottom> bottomsList = new List<CostumeBottom>();        
        int startIndex = 0;

        //load icons with sorted order
        for (int i = 0; i < sorted.Count();i++)
        {
            var costume = sorted.ElementAt(i).Key;

            // This repeats the four-part check, so locked costumes missing a leg part get no item.
            // startIndex therefore counts only the items created and equals each item's position
            // in bottoms.
            if (costume._Bottom != null && costume._Thigh != null && costume._Shin != null && costume._Foot != null)
            {
                bottomsList.Add(CreateItem(startIndex, costume));
                startIndex++;
            }
        }

        bottoms = bottomsList.ToArray();
    }

    CostumeBottom CreateItem(int index, PlayerCostumeSetting costume)
    {
        var item = Instantiate(prefab, itemList).GetComponent<CostumeBottom>();
        // An item starts selected when its costume tag equals the bottom tag stored in
        // GamePreferences.
        var selected = (GamePreferences.Instance.GetCostumeBottom().Equals(costume._CostumeTag));
        item.Initialize(index, this, null, costume, costumeManager.GetRarityBack(costume), selected);
        return item;
    }

    public void UpdateSelected(CostumeBottom bottom)
    {
        // Stops at the first entry with a matching costume tag. If no tag matches, nothing is
        // selected.
        for (int i = 0; i < bottoms.Length; i++)
        {
            if (bottoms[i].costume._CostumeTag.Equals(bottom.costume._CostumeTag))
            {
                bottoms[i].SetSelected();
                break;
            }
        }
    }

    public void OnItemPressed(int index)
    {
        // The first call only records the index that Initialize uses as the scroll start. Later
        // calls play the swoosh and move the scroll to the pressed index.
        if (initialSelectedIndex == -1)
        {
            initialSelectedIndex = index;
        }
        else
        {
            AudioController.instance.PlayPageSwoosh();
            itemScroll.SetSelectedIndex(index);
        }
    }
    public void OnSelectedIndexChanged(int index)
    {
        AudioController.instance.PlayPageSwoosh();
        // index must lie in 0..bottoms.Length-1, since it indexes the array directly.
        costumeManager.OnCostumeBottomSelected(bottoms[index]);
    }
}

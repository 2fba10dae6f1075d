/*
 * Builds the scrollable prop list on the costume screen and passes selections on to
 * CostumeManager. Initialize creates one item for each costume that has a prop sprite, with
 * available props first and each group ordered by rarity. The scroll then gets an empty-prop slot
 * at index 0, so list index i maps to props[i - 1]. A press moves the scroll, and the scroll's
 * index change is what reports a selection or a deselection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class PropSelector : MonoBehaviour, ItemListScrollView.ScrollEventReciever
{
    [HideInInspector]
    public CostumeManager costumeManager;
    public CostumeProp prefab;
    public Transform itemList;
    public ItemListScrollView itemScroll;
    public EmptyProp emptyProp;
    private CustomizationPlayerController player;

    private CostumeProp[] props;
    private int unlockedNumber;
    private int initialSelectedIndex = -1;

    public void Initialize(CostumeManager costumeManager, CustomizationPlayerController player)
    {
        this.costumeManager = costumeManager;
        this.player = player;
        PopulateItems();

        // The empty slot counts as selected when the saved prop tag is the string "null".
        emptyProp.Initialize(this, GamePreferences.Instance.GetCostumeProp().Equals("null"));

        // If no press recorded a start index while the items were being created, the scroll opens
        // on the empty slot.
        if(initialSelectedIndex == -1)
        {
            initialSelectedIndex = 0;
        }
        // Both counts add one for the empty slot, because available props sit right after it at
        // the front of the list.
        itemScroll.Initialize(this, props.Length + 1, initialSelectedIndex, unlockedNumber + 1);
    }

    private void PopulateItems()
    {
        Dictionary<PlayerCostumeSetting, bool> unlockedStates = new Dictionary<PlayerCostumeSetting, bool>();
        foreach (PlayerCostumeSetting costume in PlayerCustomizations.Instance.costumes)
        {
            // A prop counts as available when its part is unlocked or its costume has DEFAULT
            // rarity, and only if the costume has a prop sprite. The same setting listed twice in
            // costumes would make Add throw.
            unlockedStates.Add(costume, (GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeProp.costumePart) || costume._CostumeRarity == ItemRarity.DEFAULT) && costume._Prop != null);
        }
        var ordered = unlockedStates.OrderByDescending(item => item.Value);

        IEnumerable<KeyValuePair<PlayerCostumeSetting, bool>> itemsToDisplay = ordered.Where(item => item.Value.Equals(true));
        var sortedByRarityUnlocked = itemsToDisplay.OrderBy(item => item.Key._CostumeRarity);
        unlockedNumber = itemsToDisplay.Count();

        IEnumerable<KeyValuePair<PlayerCostumeSetting, bool>> itemsToDisplayLocked = ordered.Where(item => item.Value.Equals(false));
        var sortedByRarityLocked = itemsToDisplayLocked.OrderBy(item => item.Key._CostumeRarity);
        Dictionary<PlayerCostumeSetting, bool> dictRarity = sortedByRarityUnlocked.Concat(sortedByRarityLocked).ToDictionary(item => item.Key, item => item.Value);

        List<CostumeProp> propList = new List<CostumeProp>();
        int index = 0;
        // Costumes without a prop sprite fall into the locked group and are skipped here. Items
        // get index + 1 because slot 0 is the empty prop.
        for (int i = 0; i < dictRarity.Count; i++)
        {
            PlayerCostumeSetting costume = dictRarity.ElementAt(i).Key;
            if (costume._Prop != null)
            {
                propList.Add(CreateItem(index + 1, costume));
                index++;
            }
        }
        props = propList.ToArray();
    }

    private CostumeProp CreateItem(int index, PlayerCostumeSetting costume)
    {
        CostumeProp prop = Instantiate(prefab, itemList).GetComponent<CostumeProp>();
        bool selected = GamePreferences.Instance.GetCostumeProp().Equals(costume._CostumeTag);
        prop.Initialize(index, this, null, costume, costumeManager.GetRarityBack(costume), selected);
        return prop;
    }

    public void UpdateSelected(CostumeProp prop)
    {
        if(prop == null)
        {
            emptyProp.Initialize(this, true);
        }
        else
        {
            for(int i = 0; i < props.Length; i++)
            {
                // Props are matched by costume tag, and only the first match is marked.
                if(props[i].costume._CostumeTag.Equals(prop.costume._CostumeTag))
                {
                    props[i].SetSelected();
                    break;
                }
            }
        }
    }

    public void OnItemPressed(int index)
    {
        // A press that arrives before Initialize sets the start index only records that index.
        // Later presses clear the empty slot when no prop is selected and then move the scroll.
        if(initialSelectedIndex == -1)
        {
            initialSelectedIndex = index;
        }
        else
        {
            if(costumeManager.selectedProp == null)
            {
                emptyProp.OnDeselected();
            }
            itemScroll.SetSelectedIndex(index);
        }
    }

    public void OnSelectedIndexChanged(int index)
    { 
        AudioController.instance.PlayPageSwoosh();
        // Index 0 deselects. A positive index selects one entry lower, so index 3 selects
        // props[2]. Negative indices do nothing beyond the sound.
        if (index == 0)
        {
            costumeManager.OnCostumePropDeselected(null);
        }
        else if (index > 0)
        {
            if (costumeManager.selectedProp == null)
            {
                emptyProp.OnDeselected();
            }
            costumeManager.OnCostumePropSelected(props[index - 1]);
        }
    }
}

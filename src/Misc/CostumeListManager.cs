/*
 * Builds the list page: one PlayerCostumeInstance per costume in PlayerCustomizations, each made
 * from costumePrefab under this object. It also tracks the part chosen for each slot across all of
 * them. Initialize must run before UpdateSelection, which searches the instances array that
 * Initialize fills. Part items report through OnCostume...Selected, which deselects the item held
 * for that slot and shows the new sprites on the preview player. UpdateSelection copies choices
 * from the selector page by matching costume tags, and CommitChangesOnExit saves the chosen tags
 * to GamePreferences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CostumeListManager : MonoBehaviour
{

    // the currently selected stuff
    public CostumeHat selectedHat;
    public CostumeHead selectedHead;
    public CostumeTop selectedTop;

    public CostumeBottom selectedBottom;
    public CostumeProp selectedProp;

    // the instances that manage the player's costume.
    private PlayerCostumeInstance[] instances;
    public CustomizationPlayerController player;

    public GameObject costumePrefab;


    public interface SelectablePart
    {
        void OnDeselected();
    }

    /// <summary>
    /// For each non-null part, finds the first instance whose part of that kind has the same
    /// costume tag and calls its SetSelected, which reports back to the matching
    /// OnCostume...Selected. If no instance has the tag, the slot stays unchanged. A null hat or
    /// prop clears that slot. A null head, top or bottom leaves it as it is.
    /// </summary>
    public void UpdateSelection(CostumeHat hat, CostumeHead head, CostumeTop top, CostumeBottom bottom, CostumeProp prop)
    {
        // update the hat costume part
        if (hat != null)
        {
            // Matching is by tag, not by reference, because the argument is an item from the
            // selector page while the held item belongs to an instance here. If the tags are
            // equal, nothing is done.
            if (selectedHat != null)
            {
                if (!selectedHat.costume._CostumeTag.Equals(hat.costume._CostumeTag))
                {
                    for (int i = 0; i < instances.Length; i++)
                    {
                        if (instances[i].hat.costume._CostumeTag.Equals(hat.costume._CostumeTag))
                        {
                            instances[i].hat.SetSelected();
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < instances.Length; i++)
                {
                    if (instances[i].hat.costume._CostumeTag.Equals(hat.costume._CostumeTag))
                    {
                        instances[i].hat.SetSelected();
                        break;
                    }
                }
            }
        }
        else
        {
            if (selectedHat != null)
            {
                // The held item is marked deselected first, because OnCostumeHatDeselected only
                // clears the reference and the preview.
                selectedHat.OnDeselected();
                OnCostumeHatDeselected(null);
            }
        }

        // update the head costume part
        if (head != null)
        {
            // Head has no branch for null, so passing no head keeps the current one.
            if (selectedHead != null)
            {
                if (!selectedHead.costume._CostumeTag.Equals(head.costume._CostumeTag))
                {
                    for (int i = 0; i < instances.Length; i++)
                    {
                        if (instances[i].head.costume._CostumeTag.Equals(head.costume._CostumeTag))
                        {
                            instances[i].head.SetSelected();
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < instances.Length; i++)
                {
                    if (instances[i].head.costume._CostumeTag.Equals(head.costume._CostumeTag))
                    {
                        instances[i].head.SetSelected();
                        break;
                    }
                }
            }
        }

        // update the top costume part
        if (top != null)
        {
            if (selectedTop != null)
            {
                if (!selectedTop.costume._CostumeTag.Equals(top.costume._CostumeTag))
                {
                    for (int i = 0; i < instances.Length; i++)
                    {
                        if (instances[i].top.costume._CostumeTag.Equals(top.costume._CostumeTag))
                        {
                            // A top item inside an instance reports back through
                            // OnCostumeTopSelected only when at least one of its four sprites is
                            // set, but it marks itself selected either way.
                            instances[i].top.SetSelected();
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < instances.Length; i++)
                {
                    if (instances[i].top.costume._CostumeTag.Equals(top.costume._CostumeTag))
                    {
                        instances[i].top.SetSelected();
                        break;
                    }
                }
            }
        }

        // update the bottom costume part
        if (bottom != null)
        {
            // Bottom, like head and top, is only ever replaced here, never cleared.
            if (selectedBottom != null)
            {
                if (!selectedBottom.costume._CostumeTag.Equals(bottom.costume._CostumeTag))
                {
                    for (int i = 0; i < instances.Length; i++)
                    {
                        if (instances[i].bottom.costume._CostumeTag.Equals(bottom.costume._CostumeTag))
                        {
                            instances[i].bottom.SetSelected();
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < instances.Length; i++)
                {
                    if (instances[i].bottom.costume._CostumeTag.Equals(bottom.costume._CostumeTag))
                    {
                        instances[i].bottom.SetSelected();
                        break;
                    }
                }
            }
        }

        // update the prop costume part
        if (prop != null)
        {
            if (selectedProp != null)
            {
                if (!selectedProp.costume._CostumeTag.Equals(prop.costume._CostumeTag))
                {
                    for (int i = 0; i < instances.Length; i++)
                    {
                        if (instances[i].prop.costume._CostumeTag.Equals(prop.costume._CostumeTag))
                        {
                            instances[i].prop.SetSelected();
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < instances.Length; i++)
                {
                    if (instances[i].prop.costume._CostumeTag.Equals(prop.costume._CostumeTag))
                    {
                        // A prop item inside an instance reports back through
                        // OnCostumePropSelected only when its costume has a prop sprite, but it
                        // still marks itself selected.
                        instances[i].prop.SetSelected();
                        break;
                    }
                }
            }
        }
        else
        {
            if (selectedProp != null)
            {
                // Same order as for the hat: deselect the item visually, then clear the held
                // reference and the preview.
                selectedProp.OnDeselected();
                OnCostumePropDeselected(null);
            }
        }
    }

    /// <summary>
    /// The lists are built first, so the check sees any selection made while the instances were
    /// created.
    /// </summary>
    public void Initialize()
    {
        PopulateCostumeLists();
        ValidateInitializedEquipment();
    }

    /// <summary>
    /// Here the deselect handlers do not call OnDeselected on an item; with nothing held, they only
    /// reset the preview player.
    /// </summary>
    private void ValidateInitializedEquipment()
    {
        if (selectedHat == null)
        {
            OnCostumeHatDeselected(null);
        }
        if (selectedProp == null)
        {
            OnCostumePropDeselected(null);
        }
    }

    /// <summary>
    /// Maps each costume to whether any of its parts is unlocked. Unlocked costumes are listed
    /// first, then locked ones, each group sorted ascending by the rarity's integer value. Example:
    /// an unlocked costume of value 2, a locked one of value 0 and an unlocked one of value 1 are
    /// listed as 1, 2, 0.
    /// </summary>
    private void PopulateCostumeLists()
    {
        Dictionary<PlayerCostumeSetting, bool> costumesToCreate = new Dictionary<PlayerCostumeSetting, bool>();
        foreach (PlayerCostumeSetting costume in PlayerCustomizations.Instance.costumes)
        {
            // Dictionary.Add throws if the same costume object appears twice in the source list.
            costumesToCreate.Add(costume, IsAnyPartUnlockedInCostume(costume));
        }

        var unlockedCostumes = costumesToCreate.OrderByDescending(item => item.Value).Where(item => item.Value.Equals(true)).OrderBy(item => (int)item.Key._CostumeRarity);
        var lockedCostumes = costumesToCreate.OrderByDescending(item => item.Value).Where(item => item.Value.Equals(false)).OrderBy(item => (int)item.Key._CostumeRarity);
        // Concat places every unlocked costume ahead of every locked one, and the instances below
        // are created in this order.
        var costumesSortedTogether = unlockedCostumes.Concat(lockedCostumes).ToDictionary(item => item.Key, item => item.Value);

        // Index i of the array receives the instance built for the i-th costume in the sorted
        // order.
        instances = new PlayerCostumeInstance[costumesSortedTogether.Count()];
        for (int i = 0; i < costumesSortedTogether.Count(); i++)
        {
            PlayerCostumeSetting costume = costumesSortedTogether.ElementAt(i).Key;
            instances[i] = CreateList(costume);
        }
    }

    /// <summary>
    /// Counts how many of the five part kinds are unlocked, giving 0 to 5; for example, only hat
    /// and prop unlocked gives 2.
    /// </summary>
    private int GetUnlockedCostumePartsCount(PlayerCostumeSetting costume)
    {
        int count = 0;
        count += GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeHat.costumePart) ? 1 : 0;
        count += GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeHead.costumePart) ? 1 : 0;
        count += GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeTop.costumePart) ? 1 : 0;
        count += GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeBottom.costumePart) ? 1 : 0;
        count += GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeProp.costumePart) ? 1 : 0;
        return count;
    }

    /// <summary>
    /// True when at least one part is unlocked. The || chain stops at the first unlocked part, so
    /// later parts are not queried.
    /// </summary>
    private bool IsAnyPartUnlockedInCostume(PlayerCostumeSetting costume)
    {
        return GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeHat.costumePart) ||
               GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeHead.costumePart) ||
               GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeTop.costumePart) ||
               GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeBottom.costumePart) ||
               GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeProp.costumePart);
    }

    /// <summary>
    /// The prefab must carry a PlayerCostumeInstance component. Passing this manager to Initialize
    /// is how the part items reach costumeListManager.
    /// </summary>
    private PlayerCostumeInstance CreateList(PlayerCostumeSetting costume)
    {
        GameObject instance = Instantiate(costumePrefab, this.transform);
        PlayerCostumeInstance playerCostumeInstance = instance.GetComponent<PlayerCostumeInstance>();
        playerCostumeInstance.Initialize(this, costume);
        return playerCostumeInstance;
    }

    /// <summary>
    /// Same pattern for every slot: deselect the held item, store the new one, then update the
    /// player. The argument must not be null.
    /// </summary>
    public void OnCostumeHatSelected(CostumeHat hat)
    {
        if (selectedHat)
        {
            selectedHat.OnDeselected();
        }
        selectedHat = hat;
        player.UpdateCostumeHat(hat.costume._Hat, false);
    }

    /// <summary>
    /// Does not deselect the held hat; callers such as UpdateSelection call OnDeselected on it
    /// first. The argument is not read.
    /// </summary>
    public void OnCostumeHatDeselected(CostumeHat hat)
    {
        selectedHat = null;
        player.UpdateCostumeHat(null, false);
    }

    public void OnCostumeHeadSelected(CostumeHead head)
    {
        if (selectedHead)
        {
            selectedHead.OnDeselected();
        }
        selectedHead = head;
        player.UpdateCostumeHead(head.costume._Head, false);
    }

    public void OnCostumeTopSelected(CostumeTop top)
    {
        if (selectedTop)
        {
            selectedTop.OnDeselected();
        }
        selectedTop = top;
        // All four top sprites go to the player, matching CostumeManager's handler.
        player.UpdateCostumeTop(top.costume._Torso, top.costume._Shoulder, top.costume._ForearmFront, top.costume._ForearmBack, false);
    }

    public void OnCostumeBottomSelected(CostumeBottom bottom)
    {
        if (selectedBottom)
        {
            selectedBottom.OnDeselected();
        }
        selectedBottom = bottom;
        // The skirt flag travels with the four leg sprites.
        player.UpdateCostumeBottom(bottom.costume._Bottom, bottom.costume._Thigh, bottom.costume._Shin, bottom.costume._Foot, false, bottom.costume._IsBottomSkirt);
    }

    public void OnCostumePropSelected(CostumeProp prop)
    {
        if (selectedProp)
        {
            selectedProp.OnDeselected();
        }
        selectedProp = prop;
        player.UpdateCostumeProp(prop.costume._Prop, false, prop.costume._ShouldPropCoverHand);
    }

    /// <summary>
    /// CostumeProp calls this after deselecting itself when its selected button is pressed again,
    /// so the item is not deselected here.
    /// </summary>
    public void OnCostumePropDeselected(CostumeProp prop)
    {
        selectedProp = null;
        player.UpdateCostumeProp(null, false, false);
    }

    /// <summary>
    /// Same saving rules as CostumeManager: empty hat and prop are stored as "null", and empty
    /// head, top and bottom are skipped. UpdateEquipment runs after the writes.
    /// </summary>
    public void CommitChangesOnExit()
    {
        if (selectedHat == null) GamePreferences.Instance.SetCostumeHat("null");
        else GamePreferences.Instance.SetCostumeHat(selectedHat.costume._CostumeTag);

        if (selectedHead != null)
            GamePreferences.Instance.SetCostumeHead(selectedHead.costume._CostumeTag);

        if (selectedTop != null)
            GamePreferences.Instance.SetCostumeTop(selectedTop.costume._CostumeTag);

        if (selectedBottom != null)
            GamePreferences.Instance.SetCostumeBottom(selectedBottom.costume._CostumeTag);

        if (selectedProp == null) GamePreferences.Instance.SetCostumeProp("null");
        else GamePreferences.Instance.SetCostumeProp(selectedProp.costume._CostumeTag);

        PlayerCustomizations.Instance.UpdateEquipment();
    }
}

/*
 * Garage screen that lists the active vehicle's tuning parts and its three equipment slots, and
 * equips or unequips a part on a second click. Start gets TuningPartsController from
 * GameStateManager and calls OnVehicleChanged so the active vehicle is set. It then builds one
 * slot per available part under availableRoot, and one per equipment slot under the matching
 * equipedRoots entry. A first click selects a slot and shows an equip or unequip hint; a second
 * click on the same unlocked slot acts on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class TuningScreen : MonoBehaviour
{
	TuningPartsController controller;
	#region Slots

	[SerializeField] private TuningSlotUI slotPrefab;
    [SerializeField] private List<Transform> equipedRoots;
    [SerializeField] private Transform availableRoot;

    [SerializeField] private List<TuningSlotUI> equiped;
    [SerializeField] private List<TuningSlotUI> available;

    TuningSlotUI selectedSlot;
    #endregion

    public void OnBackButtonPressed()
    {
        AudioController.instance.PlayButtonClick();
        GameStateManager.Instance.OnShowGarage();
    }

    void Start()
    {
        controller = GameStateManager.Instance.GetComponent<TuningPartsController>();
        controller.OnVehicleChanged();

        foreach (var part in controller.GetAvailableParts)
        {
            available.Add(CreateSlot(part, availableRoot, false));
        }
        int i = 0;
        foreach (var part in controller.GetEquipedParts)
        {
            // equipedRoots needs at least EquipmentSlotCount entries, one for each slot in order.
            equiped.Add(CreateSlot(part, equipedRoots[i], true));

            i++;
        }
    }

    TuningSlotUI CreateSlot(TuningPart part, Transform root, bool equiped = true)
    {
        var slot = Instantiate(slotPrefab);

        // A null part marks an empty equipment slot, which gets no click handler.
        if (part == null)
        {
            slot.Clear();
        }
        else
        {
            slot.Set(
                part,
                controller.GetNext(part),
                controller.GetDescription(part.Type),
                () => { OnSlotClick(slot, equiped); });
        }

        slot.transform.SetParent(root);

        // Zero offsets make the slot's edges match its anchors inside the root.
        slot.GetComponent<RectTransform>().offsetMin = Vector2.zero;

        slot.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        return slot;
    }

    public void OnSlotClick(TuningSlotUI slot, bool equiped)
    {
        
        if (selectedSlot != null)
        {
            selectedSlot.EquipText.SetActive(false);
            selectedSlot.UpequipText.SetActive(false);
        }
        if (slot == selectedSlot && slot.isActive) // if selected slot was pressed again
        {
            if (equiped) // allready equiped, equip empty
            {
                // A slot's index in the equiped list is its slot number, so the controller clears
                // the same slot the UI empties.
                controller.Equip(this.equiped.IndexOf(slot), null);
                slot.Clear();
            }
            else if (this.equiped.Exists(x => x.Type == slot.Type && !x.isEmpty)) // part of this tyoe allready equiped, just animation
            {
                // A type can sit in only one slot, so both slots just animate and nothing changes.
                this.equiped.First(x => x.Type == slot.Type && !x.isEmpty).Animate();
                slot.Animate();
            }
            else if (this.equiped.Exists(x => x.isEmpty))
            {
                // empty slot exist 
                var empty = this.equiped.First(x => x.isEmpty);
                // The first empty slot in slot order takes the type, and it is filled from the
                // available part of that type with its own click handler.
                controller.Equip(this.equiped.IndexOf(empty), slot.Type);

                var part = controller.GetAvailableParts.First(x => x.Type == slot.Type);

                Debug.Log("set", empty);
                empty.Set(
                    part,
                    controller.GetNext(part),
                    controller.GetDescription(part.Type),
                    () => { OnSlotClick(empty, true); });
            }
            else
            {
                ShowFullSlots();
            }
        }
        else
        {
            
            selectedSlot = slot;
           
            SetInfo(slot);

            // Locked parts can be selected, but they show no hint and cannot be equipped.
            if (!slot.isActive)
                return;
            if (equiped)
            {
                selectedSlot.UpequipText.SetActive(true);
            }
            else if(!this.equiped.Exists(x => x.Type == slot.Type && !x.isEmpty))
            {
                selectedSlot.EquipText.SetActive(true);
            }
        }
    }

    private void SetInfo(TuningSlotUI slot)
    {
    }

    private void ShowFullSlots()
    {
    }
}

/*
 * Drives a shop chest that is bought with gems. The chest is shown as available only while at
 * least one customization item of its guaranteed rarity is still locked. A coroutine repaints the
 * cost text every 0.1 seconds, white when the player has enough gems and red when not. Pressing
 * the chest opens the purchase dialog with this chest, and that dialog reads its cost, rewards and
 * icons from these fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class PaidChest : MonoBehaviour
{
    /// <summary>
    /// PaidChestDialog converts these names to strings and uses them as localization keys for the
    /// title, and it picks the rarity disc from them.
    /// </summary>
    public enum Type
    {
        chest_silver,
        chest_gold,
        chest_diamond
    }

    public Type type;

    /// <summary>
    /// Cost in gems, checked and charged through CoinCounter.
    /// </summary>
    public int purchaseCost;

    [Header("CHEST REWARDS")]
    public int minCoinsReward;
    public int maxCoinsReward;
    /// <summary>
    /// Rarity that decides availability; it is also copied into the Chest the dialog builds at
    /// purchase.
    /// </summary>
    public ItemRarity guaranteedReward;
    public Chest.CustomizationReward[] customizationsReward;

    [Header("SETTINGS")]
    public TextMeshProUGUI purchaseCostText;
    public GameObject availableState;
    public GameObject unavailableState;
    public Sprite chestIcon;
    public Sprite chestIconOpened;
    public PaidChestDialog chestDialog;

    void Start()
    {
        UpdateChestAvailability();
        StartCoroutine(ListenForGemUpdates());
    }

    /// <summary>
    /// The availability check runs only here, so it is refreshed only from Start or from outside
    /// callers of this public method.
    /// </summary>
    public void UpdateChestAvailability()
    {
        if (IsGuaranteedChestRewardAvailable())
        {
            availableState.SetActive(true);
            unavailableState.SetActive(false);
        }
        else
        {
            availableState.SetActive(false);
            unavailableState.SetActive(true);
        }
    }

    /// <summary>
    /// Loops without end and stops only when Unity stops the coroutine, for example when the object
    /// is disabled or destroyed.
    /// </summary>
    private IEnumerator ListenForGemUpdates()
    {
        while (true)
        {
            UpdateCostColor();
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void UpdateCostColor()
    {
        purchaseCostText.text = purchaseCost.FormatToString();
        if (CoinCounter.instance.CanPurchaseWithGems(purchaseCost))
        {
            purchaseCostText.color = Color.white;
        }
        else
        {
            purchaseCostText.color = VariableReferences.redTextColor;
        }
    }

    private bool IsGuaranteedChestRewardAvailable()
    {
        if (IsCustomizationPartAvailable(guaranteedReward))
        {
            return true;
        }
        return false;
    }

    public void OnPurchaseButtonPressed()
    {
        chestDialog.Show(this);
    }

    /// <summary>
    /// Counts still-locked items of the given rarity across costume parts, vehicle paint jobs and
    /// vehicle wheels, and returns true when the total is above zero. A costume part counts only if
    /// it matches the rarity, is not unlocked, and has all of its sprites assigned. Top needs
    /// torso, shoulder and both forearms, and bottom needs bottom, thigh, shin and foot. For
    /// example, two rare costumes, each with only its hat locked, give 2 and return true.
    /// </summary>
    public bool IsCustomizationPartAvailable(ItemRarity rarity)
    {
        int currentCount = 0;
        int totalCount = 0;

        // Check what costumes are missing parts
        foreach (PlayerCostumeSetting customization in PlayerCustomizations.Instance.costumes)
        {
            // Hats
            if (customization._CostumeRarity == rarity &&
                !GamePreferences.Instance.IsCostumePartUnlocked(customization, CostumeHat.costumePart) &&
                customization._Hat != null)
            {
                currentCount++;
            }

            // Head
            if (customization._CostumeRarity == rarity &&
                !GamePreferences.Instance.IsCostumePartUnlocked(customization, CostumeHead.costumePart) &&
                customization._Head != null)
            {
                currentCount++;
            }

            // Top
            if (customization._CostumeRarity == rarity &&
                !GamePreferences.Instance.IsCostumePartUnlocked(customization, CostumeTop.costumePart) &&
                customization._Torso != null &&
                customization._Shoulder != null &&
                customization._ForearmFront != null &&
                customization._ForearmBack != null)
            {
                currentCount++;
            }

            // Bottom
            if (customization._CostumeRarity == rarity &&
                !GamePreferences.Instance.IsCostumePartUnlocked(customization, CostumeBottom.costumePart) &&
                customization._Bottom != null &&
                customization._Thigh != null &&
                customization._Shin != null &&
                customization._Foot != null)
            {
                currentCount++;
            }

            // Prop
            if (customization._CostumeRarity == rarity &&
                !GamePreferences.Instance.IsCostumePartUnlocked(customization, CostumeProp.costumePart) &&
                customization._Prop != null)
            {
                currentCount++;
            }
        }
        print(currentCount + " " + rarity.ToString() + " costume pieces are available to be unlocked");
        // currentCount is added to the total and reset so each category's log line shows only its
        // own count.
        totalCount += currentCount;
        currentCount = 0;
        // Check what paint jobs are missing
        foreach (VehiclePaintJobs paintJobs in VehicleCustomizations.instance.vehiclePaintJobs)
        {
            foreach (VehiclePaintJobSetting paintJob in paintJobs.paintJobs)
            {
                // Paint job default
                if (paintJob._Rarity == rarity && 
                    !GamePreferences.Instance.IsVehiclePaintJobUnlocked(paintJobs.GetComponent<VehicleUpgradeManager>().nonChangeableID, paintJob._UniqueID))
                {
                    currentCount++;
                }
            }
        }
        print(currentCount + " " + rarity.ToString() + " paint jobs are available to be unlocked");
        totalCount += currentCount;
        currentCount = 0;
        // Check what wheels are missing
        foreach (VehicleWheels wheels in VehicleCustomizations.instance.vehicleWheels)
        {
            foreach (VehicleWheelSetting wheel in wheels.wheels)
            {
                // Wheels default
                if (wheel._Rarity == rarity &&
                    !GamePreferences.Instance.IsVehicleWheelUnlocked(wheels.GetComponent<VehicleUpgradeManager>().nonChangeableID, wheel._UniqueID))
                {
                    currentCount++;
                }
            }
        }
        print(currentCount + " " + rarity.ToString() + " wheel parts are available to be unlocked");
        totalCount += currentCount;
        print(totalCount + " " + rarity.ToString() + " in total are available to be unlocked");
        // Returns false only when every item of this rarity in all three categories is unlocked or
        // lacks a required sprite.
        return totalCount > 0;
    }
}

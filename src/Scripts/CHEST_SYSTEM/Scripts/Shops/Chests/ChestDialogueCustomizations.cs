/*
 * Shows which customization rarities a chest can award, with each rarity row's chance. A row
 * appears only when the chest lists that rarity and at least one item of that rarity is still
 * locked. Availability is counted over costumes, paint jobs and wheels, and the whole panel is
 * hidden when no row ends up visible.
 */
using UnityEngine;
using TMPro;

public class ChestDialogueCustomizations : MonoBehaviour
{
    public GameObject commonParts, rareParts, legendaryParts;
    public TextMeshProUGUI commonChance, rareChance, legendaryChance;

    public void Initialize(Chest.CustomizationReward[] customizationRewards)
    {
        if (customizationRewards.Length == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }

        commonParts.SetActive(false);
        rareParts.SetActive(false);
        legendaryParts.SetActive(false);

        // Every matching entry starts a full scan of all collections; if two entries share a
        // rarity, the later one's chance text is shown.
        foreach (var c in customizationRewards)
        {
            if (c.rarity == ItemRarity.COMMON && IsCustomizationPartAvailable(c.rarity))
            {
                commonParts.SetActive(true);
                commonChance.text = c.displayChance + "%";
            }
            else if (c.rarity == ItemRarity.RARE && IsCustomizationPartAvailable(c.rarity))
            {
                rareParts.SetActive(true);
                rareChance.text = c.displayChance + "%";
            }
            else if (c.rarity == ItemRarity.LEGENDARY && IsCustomizationPartAvailable(c.rarity))
            {
                legendaryParts.SetActive(true);
                legendaryChance.text = c.displayChance + "%";
            }
        }

        // Final visibility depends on the rows shown, so a non-empty reward list whose rarities
        // are all fully unlocked still hides the panel.
        if (legendaryParts.activeSelf || rareParts.activeSelf || commonParts.activeSelf)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sums locked items of the rarity in three groups, resetting countAvailable between groups so
    /// each log line reports one group. A costume adds up to five: hat, head, top, bottom and prop.
    /// The top counts only when torso, shoulder and both forearms exist, and the bottom only when
    /// bottom, thigh, shin and foot exist. A RARE costume with only a hat and a prop, hat unlocked,
    /// adds 1.
    /// </summary>
    private bool IsCustomizationPartAvailable(ItemRarity rarity)
    {
        int countAvailable = 0;
        int totalCount = 0;
        foreach (var c in PlayerCustomizations.Instance.costumes)
        {
            if (c._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(c, CostumeHat.costumePart) && c._Hat != null)
            {
                countAvailable++;
            }

            if (c._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(c, CostumeHead.costumePart) && c._Head != null)
            {
                countAvailable++;
            }

            if (c._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(c, CostumeTop.costumePart)
                && (c._Torso != null && c._Shoulder != null && c._ForearmFront != null && c._ForearmBack != null))
            {
                countAvailable++;
            }

            if (c._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(c, CostumeBottom.costumePart)
                && (c._Bottom != null && c._Thigh != null && c._Shin != null && c._Foot != null))
            {
                countAvailable++;
            }

            if (c._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(c, CostumeProp.costumePart) && c._Prop != null)
            {
                countAvailable++;
            }
        }
        print(countAvailable + " " + rarity + " costume pieces are available to be unlocked");
        totalCount += countAvailable;
        countAvailable = 0;

        foreach (var v in VehicleCustomizations.instance.vehiclePaintJobs)
        {
            foreach (var p in v.paintJobs)
            {
                // Unlock state for paint jobs and wheels is keyed by the vehicle's nonChangeableID
                // plus the item's unique id.
                if (p._Rarity == rarity && !GamePreferences.Instance.IsVehiclePaintJobUnlocked(v.GetComponent<VehicleUpgradeManager>().nonChangeableID, p._UniqueID))
                {
                    countAvailable++;
                }
            }
        }

        print(countAvailable + " " + rarity + " paint jobs are available to be unlocked");
        totalCount += countAvailable;
        countAvailable = 0;

        foreach (var v in VehicleCustomizations.instance.vehicleWheels)
        {
            foreach (var w in v.wheels)
            {
                if (w._Rarity == rarity && !GamePreferences.Instance.IsVehicleWheelUnlocked(v.GetComponent<VehicleUpgradeManager>().nonChangeableID, w._UniqueID))
                {
                    countAvailable++;
                }
            }
        }

        print(countAvailable + " " + rarity + " wheel parts are available to be unlocked");
        totalCount += countAvailable;

        print(totalCount + " " + rarity + " in total are available to be unlocked");

        // True as soon as any group has one or more locked items of this rarity.
        return totalCount > 0;
    }
}

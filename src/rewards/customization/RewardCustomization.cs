/*
 * Shows and saves a cosmetic reward won from a chest. Initialize stores the slot and a
 * CustomizationRewardMeta. DetermineRewardType then activates the display item for the meta's
 * type, fills it with a rarity frame and the part sprites, and sets a localized label.
 * SaveCollectedCustomization writes the matching unlock to GamePreferences, by costume tag for the
 * five costume types and by vehicle id and part id for wheels and paint jobs. The collect button
 * only asks the slot to hide; saving happens when the slot calls SaveCollectedCustomization.
 */
using UnityEngine;
using TMPro;

public class RewardCustomization : MonoBehaviour
{
    /// <summary>
    /// Each constructor fills only the fields of its kind and leaves the rest null. The reward type
    /// must therefore match the constructor: HAT through PROP read costume, WHEEL reads wheel, and
    /// PAINT_JOB reads paintJob, while those last two also need vehicleId.
    /// </summary>
    public class CustomizationRewardMeta
    {
        public enum RewardType
        {
            HAT,
            HEAD,
            TOP,
            BOTTOM,
            PROP,
            WHEEL,
            PAINT_JOB
        }

        public RewardType rewardType;
        public VehiclePaintJobSetting paintJob;
        public PlayerCostumeSetting costume;
        public VehicleWheelSetting wheel;
        public string vehicleId;

        /// <summary>
        /// For the five costume part types; vehicleId stays null because their labels and unlocks
        /// are keyed on the costume tag.
        /// </summary>
        public CustomizationRewardMeta(RewardType rewardType, PlayerCostumeSetting costume)
        {
            this.costume = costume;
            this.rewardType = rewardType;
        }

        /// <summary>
        /// For wheels; the vehicle id picks both the label and the vehicle the wheel unlocks on.
        /// </summary>
        public CustomizationRewardMeta(RewardType rewardType, VehicleWheelSetting wheel, string vehicleId)
        {
            this.wheel = wheel;
            this.rewardType = rewardType;
            this.vehicleId = vehicleId;
        }

        /// <summary>
        /// For paint jobs; as with wheels, the unlock is stored per vehicle id.
        /// </summary>
        public CustomizationRewardMeta(RewardType rewardType, VehiclePaintJobSetting paintJob, string vehicleId)
        {
            this.paintJob = paintJob;
            this.rewardType = rewardType;
            this.vehicleId = vehicleId;
        }
    }

    /// <summary>
    /// Rarity frame sprites, picked by GetSpriteRarity and handed to the active item.
    /// </summary>
    public Sprite common;
    public Sprite rare;
    public Sprite legendary;

    /// <summary>
    /// One display item per reward type; DetermineRewardType activates the matching one and hides
    /// the other six.
    /// </summary>
    public CustomizationRewardItem hat;
    public CustomizationRewardItem head;
    public CustomizationRewardItem top;
    public CustomizationRewardItem bottom;
    public CustomizationRewardItem prop;
    public CustomizationRewardItem wheel;
    public CustomizationRewardItem paintJob;

    public TextMeshProUGUI rewardText;

    private RewardSlot callback;

    private int rewardAmount;
    private CustomizationRewardMeta meta;
    private Chest chest;

    public void Initialize(RewardSlot callback, Chest chest, CustomizationRewardMeta meta)
    {
        this.callback = callback;
        this.chest = chest;
        this.meta = meta;

        DetermineRewardType();
    }

    /// <summary>
    /// Each case hides the six other items, passes the rarity sprite and the part's sprites in the
    /// order that item expects, and sets the label. A type outside the switch changes nothing.
    /// </summary>
    private void DetermineRewardType()
    {
        switch(meta.rewardType)
        {
            case CustomizationRewardMeta.RewardType.HAT:
                hat.gameObject.SetActive(true);
                head.gameObject.SetActive(false);
                top.gameObject.SetActive(false);
                bottom.gameObject.SetActive(false);
                prop.gameObject.SetActive(false);
                wheel.gameObject.SetActive(false);
                paintJob.gameObject.SetActive (false);

                hat.Initialize(
                    GetSpriteRarity(meta.costume._CostumeRarity),
                    new Sprite[] {
                        meta.costume._Hat
                    }
                );

                // All five costume part types share the label key "costume_" plus the costume tag.
                rewardText.text = LocalizationService.Instance.GetTextByKey(
                    "costume_" + meta.costume._CostumeTag);

                break;
            case CustomizationRewardMeta.RewardType.HEAD:
                hat.gameObject.SetActive(false);
                head.gameObject.SetActive(true);
                top.gameObject.SetActive(false);
                bottom.gameObject.SetActive(false);
                prop.gameObject.SetActive(false);
                wheel.gameObject.SetActive(false);
                paintJob.gameObject.SetActive(false);

                head.Initialize(
                    GetSpriteRarity(meta.costume._CostumeRarity),
                    new Sprite[] {
                        meta.costume._Head
                    }
                );

                rewardText.text = LocalizationService.Instance.GetTextByKey(
                    "costume_" + meta.costume._CostumeTag);

                break;
            case CustomizationRewardMeta.RewardType.TOP:
                hat.gameObject.SetActive(false);
                head.gameObject.SetActive(false);
                top.gameObject.SetActive(true);
                bottom.gameObject.SetActive(false);
                prop.gameObject.SetActive(false);
                wheel.gameObject.SetActive(false);
                paintJob.gameObject.SetActive(false);

                // A top is drawn from three pieces, torso, shoulder and front forearm, so three
                // sprites are passed in that order.
                top.Initialize(
                    GetSpriteRarity(meta.costume._CostumeRarity),
                    new Sprite[] {
                        meta.costume._Torso,
                        meta.costume._Shoulder,
                        meta.costume._ForearmFront
                    }
                );

                rewardText.text = LocalizationService.Instance.GetTextByKey(
                    "costume_" + meta.costume._CostumeTag);

                break;
            case CustomizationRewardMeta.RewardType.BOTTOM:
                hat.gameObject.SetActive(false);
                head.gameObject.SetActive(false);
                top.gameObject.SetActive(false);
                bottom.gameObject.SetActive(true);
                prop.gameObject.SetActive(false);
                wheel.gameObject.SetActive(false);
                paintJob.gameObject.SetActive(false);

                // A bottom uses four pieces, listed from the bottom down to the foot.
                bottom.Initialize(
                    GetSpriteRarity(meta.costume._CostumeRarity),
                    new Sprite[] {
                        meta.costume._Bottom,
                        meta.costume._Thigh,
                        meta.costume._Shin,
                        meta.costume._Foot
                    }
                );

                rewardText.text = LocalizationService.Instance.GetTextByKey(
                    "costume_" + meta.costume._CostumeTag);

                break;
            case CustomizationRewardMeta.RewardType.PROP:
                hat.gameObject.SetActive(false);
                head.gameObject.SetActive(false);
                top.gameObject.SetActive(false);
                bottom.gameObject.SetActive(false);
                prop.gameObject.SetActive(true);
                wheel.gameObject.SetActive(false);
                paintJob.gameObject.SetActive(false);

                prop.Initialize(
                    GetSpriteRarity(meta.costume._CostumeRarity),
                    new Sprite[] {
                        meta.costume._Prop
                    }
                );

                rewardText.text = LocalizationService.Instance.GetTextByKey(
                    "costume_" + meta.costume._CostumeTag);

                break;
            case CustomizationRewardMeta.RewardType.WHEEL:
                hat.gameObject.SetActive(false);
                head.gameObject.SetActive(false);
                top.gameObject.SetActive(false);
                bottom.gameObject.SetActive(false);
                prop.gameObject.SetActive(false);
                wheel.gameObject.SetActive(true);
                paintJob.gameObject.SetActive(false);

                // Wheels use their own rarity and single sprite, not the costume fields, which are
                // null for this meta.
                wheel.Initialize(
                    GetSpriteRarity(meta.wheel._Rarity),
                    new Sprite[] {
                        meta.wheel._Sprite
                    }
                );

                // Wheel and paint-job labels show the vehicle's localized name, keyed by
                // "vehicle_name_" plus vehicleId, not the part's name.
                rewardText.text = LocalizationService.Instance.GetTextByKey(
                    "vehicle_name_" + meta.vehicleId);

                break;
            case CustomizationRewardMeta.RewardType.PAINT_JOB:
                hat.gameObject.SetActive(false);
                head.gameObject.SetActive(false);
                top.gameObject.SetActive(false);
                bottom.gameObject.SetActive(false);
                prop.gameObject.SetActive(false);
                wheel.gameObject.SetActive(false);
                paintJob.gameObject.SetActive(true);

                // Paint jobs show their icon sprite, with the frame taken from the paint job's own
                // rarity.
                paintJob.Initialize(
                    GetSpriteRarity(meta.paintJob._Rarity),
                    new Sprite[] {
                        meta.paintJob._Icon
                    }
                );

                rewardText.text = LocalizationService.Instance.GetTextByKey(
                    "vehicle_name_" + meta.vehicleId);

                break;
        }

    }

    /// <summary>
    /// Maps each rarity to its frame sprite; any other value returns null, which is passed on to
    /// the item's Initialize.
    /// </summary>
    private Sprite GetSpriteRarity(ItemRarity rarity)
    {
        switch(rarity)
        {
            case ItemRarity.COMMON:
                return common;
            case ItemRarity.RARE:
                return rare;
            case ItemRarity.LEGENDARY:
                return legendary;
            default:
                return null;
        }
    }

    /// <summary>
    /// Reads meta, so it must follow Initialize. Costume unlocks are stored per tag and part, so
    /// one costume can be unlocked part by part. Wheels and paint jobs are unlocked per vehicle by
    /// the part's unique id.
    /// </summary>
    public void SaveCollectedCustomization()
    {
        switch(meta.rewardType)
        {
            case CustomizationRewardMeta.RewardType.HAT:
                GamePreferences.Instance.SetCostumePartUnlocked(meta.costume._CostumeTag, CostumeHat.costumePart);
                break;
            case CustomizationRewardMeta.RewardType.HEAD:
                GamePreferences.Instance.SetCostumePartUnlocked(meta.costume._CostumeTag, CostumeHead.costumePart);
                break;
            case CustomizationRewardMeta.RewardType.TOP:
                GamePreferences.Instance.SetCostumePartUnlocked(meta.costume._CostumeTag, CostumeTop.costumePart);
                break;
            case CustomizationRewardMeta.RewardType.BOTTOM:
                GamePreferences.Instance.SetCostumePartUnlocked(meta.costume._CostumeTag, CostumeBottom.costumePart);
                break;
            case CustomizationRewardMeta.RewardType.PROP:
                GamePreferences.Instance.SetCostumePartUnlocked(meta.costume._CostumeTag, CostumeProp.costumePart);
                break;
            case CustomizationRewardMeta.RewardType.WHEEL:
                GamePreferences.Instance.SetVehicleWheelUnlocked(meta.vehicleId, meta.wheel._UniqueID);
                break;
            case CustomizationRewardMeta.RewardType.PAINT_JOB:
                GamePreferences.Instance.SetVehiclePaintJobUnlocked(meta.vehicleId, meta.paintJob._UniqueID);
                break;
        }
    }

    /// <summary>
    /// Only starts the slot's hide animation and sound; it does not save the reward.
    /// </summary>
    public void OnButtonPressed()
    {
        callback.OnCollectReward();
    }
}

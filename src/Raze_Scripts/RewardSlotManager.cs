/*
 * Builds and plays the reward reveal for one opened chest across five fixed on-screen slots.
 * Initialize resets the slots, then builds an ordered list of SlotMeta: coins, gift and gems when
 * the chest offers them, then customization entries picked by a mode read from the reveal screen's
 * index (-1, 99 or any other value). It starts the SetUpSlots coroutine, which hands each entry to
 * a slot through InitializeSlot at realtime intervals, mapping the list count onto particular
 * slots. Customization items are drawn uniformly from the costume, paint-job and wheel items of
 * the wanted rarity that are still locked and not yet taken, and takenRewards stops one opening
 * from showing the same item twice. OnButtonPressed first cuts the reveal short, then on a later
 * press saves the revealed rewards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RewardSlotManager : MonoBehaviour
{
    /// <summary>
    /// Delay in realtime seconds between two slot reveals; WaitForSecondsRealtime ignores
    /// Time.timeScale, so the reveal still advances while the game is paused or slowed.
    /// </summary>
    public float interval;
    public RewardSlot slot1;
    public RewardSlot slot2;
    public RewardSlot slot3;
    public RewardSlot slot4;
    public RewardSlot slot5;
    public GameObject buttonSkip;
    public GameObject buttonDone;
    /// <summary>
    /// Serves two roles: set by the first button press to make SetUpSlots drop its remaining waits,
    /// and set at the end of an uninterrupted reveal, so that in both cases the next
    /// OnButtonPressed call saves the rewards.
    /// </summary>
    private bool hasRevealedAll;
    /// <summary>
    /// Its index selects the customization mode in both Initialize and InitializeSlot: -1 runs the
    /// rarity roll logged as PAID, 99 runs the demo items, and any other value rolls against each
    /// entry's chance.
    /// </summary>
    private ChestRevealScreen revealScreen;
    private Chest chest;
    /// <summary>
    /// Ordered reveal list rebuilt by each Initialize call; its Count picks the switch case in
    /// SetUpSlots, so only 1 to 5 entries reach any slot.
    /// </summary>
    private List<RewardSlotManager.SlotMeta> slots;
    /// <summary>
    /// Customization items already shown in this opening; HasRewardBeenTaken checks it so that
    /// later slots skip an item an earlier slot chose.
    /// </summary>
    private List<RewardCustomization.CustomizationRewardMeta> takenRewards;
    /// <summary>
    /// Counts demo vehicle items handed out; Initialize does not reset it, so it carries over
    /// across chest openings on the same component.
    /// </summary>
    private int _demoItemCounter;

    /// <summary>
    /// Must be called before any reveal, since it replaces takenRewards and slots, which
    /// InitializeSlot and HasRewardBeenTaken read. Slot entries are added in the fixed order coins,
    /// gift, gems, customizations, which is also the left-to-right order in which SetUpSlots fills
    /// the slots.
    /// </summary>
    public void Initialize(ChestRevealScreen revealScreen, Chest chest)
    {
        this.slot1.Reset();
        this.slot2.Reset();
        this.slot3.Reset();
        this.slot4.Reset();
        this.slot5.Reset();
        // A new list each opening lets items taken in an earlier chest be offered again, provided
        // they are still locked in GamePreferences.
        this.takenRewards = new List<RewardCustomization.CustomizationRewardMeta>();
        this.revealScreen = revealScreen;
        this.hasRevealedAll = false;
        this.buttonSkip.gameObject.SetActive(true);
        this.buttonDone.gameObject.SetActive(false);
        this.chest = chest;
        // Coins, gift and gems each add one entry only when the chest offers them, so a chest with
        // none of these yields only customization entries.
        this.slots = new List<RewardSlotManager.SlotMeta>();
        if (chest.maxCoinReward > 0)
            this.slots.Add(new RewardSlotManager.SlotMeta(RewardSlotManager.SlotMeta.Type.COINS));
        if (chest.shouldShowGift)
            this.slots.Add(new RewardSlotManager.SlotMeta(RewardSlotManager.SlotMeta.Type.REWARD));
        if (chest.maxGemReward > 0)
            this.slots.Add(new RewardSlotManager.SlotMeta(RewardSlotManager.SlotMeta.Type.GEMS));
        // One candidate per configured customization reward, carrying its rarity, percent chance
        // and display chance; the index 99 and default paths draw their slots from this list.
        List<RewardSlotManager.SlotMeta> rarityMetaList = new List<RewardSlotManager.SlotMeta>();
        foreach (Chest.CustomizationReward customizationReward in chest.customizationsReward)
        {
            rarityMetaList.Add(new RewardSlotManager.SlotMeta(RewardSlotManager.SlotMeta.Type.CUSTOMIZATION, customizationReward.rarity, customizationReward.chance, customizationReward.displayChance));
            MonoBehaviour.print("REWARD: Added a customization reward with rarity - " + customizationReward.rarity);
        }
        // Index -1 path: one guaranteed entry plus two rolled entries, giving up to three
        // customization slots on top of coins, gift and gems.
        if (revealScreen.index == -1)
        {
            // A chance of 1 here is never read, because the index -1 branch of InitializeSlot
            // draws the item without rolling.
            this.slots.Add(new RewardSlotManager.SlotMeta(RewardSlotManager.SlotMeta.Type.CUSTOMIZATION, chest.guaranteedReward, 1f, 1));
            // Reads customizationsReward[0] to [2], so this path needs at least three configured
            // customization rewards; with fewer, the indexing throws.
            for (int index = 0; index < 2; ++index)
            {
                // Availability is counted before any slot is filled, and IsRarityAvailable ignores
                // takenRewards. When one item of a rarity is left, both rolls can add that rarity,
                // and the later slot then finds nothing and is reset in InitializeSlot.
                bool firstRarityAvailable = this.IsRarityAvailable(chest.customizationsReward[0].rarity);
                bool secondRarityAvailable = this.IsRarityAvailable(chest.customizationsReward[1].rarity);
                bool thirdRarityAvailable = this.IsRarityAvailable(chest.customizationsReward[2].rarity);
                // Random.value is between 0 and 1 inclusive, so roll spans 0 to 100 on the same
                // percent scale as the configured chances.
                float roll = Random.value * 100f;
                // The chances are laid end to end as cumulative ranges. With chances 60, 30 and
                // 10, a roll of 45 falls in the first range, 75 in the second (60 to 90) and 95 in
                // the third (90 to 100). If the chances total under 100, say 50, 20 and 10, a roll
                // of 90 matches no branch and this iteration adds nothing. A rarity with no locked
                // items falls back to the first, then the second, then the third rarity.
                if (roll < chest.customizationsReward[0].chance)
                {
                    if (firstRarityAvailable)
                    {
                        this.slots.Add(new RewardSlotManager.SlotMeta(RewardSlotManager.SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[0].rarity, chest.customizationsReward[0].chance, chest.customizationsReward[0].displayChance));
                        MonoBehaviour.print("REWARD (PAID): Chose first customization " + chest.customizationsReward[0].rarity + " with chance " + roll + " / " + chest.customizationsReward[0].chance);
                    }
                    else if (secondRarityAvailable)
                    {
                        this.slots.Add(new RewardSlotManager.SlotMeta(RewardSlotManager.SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[1].rarity, chest.customizationsReward[1].chance, chest.customizationsReward[1].displayChance));
                        MonoBehaviour.print("REWARD (PAID) ANOTHER ATTEMPT: Chose first customization " + chest.customizationsReward[1].rarity + " with chance " + roll + "%");
                    }
                    else if (thirdRarityAvailable)
                    {
                        this.slots.Add(new RewardSlotManager.SlotMeta(RewardSlotManager.SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[2].rarity, chest.customizationsReward[2].chance, chest.customizationsReward[2].displayChance));
                        MonoBehaviour.print("REWARD (PAID) ANOTHER ATTEMPT: Chose first customization " + chest.customizationsReward[2].rarity + " with chance " + roll + "%");
                    }
                    else
                        MonoBehaviour.print("REWARD (PAID): TRIED ALL OPTIONS NO RARITY AVAILABLE");
                }
                else if ((double) roll < (double) chest.customizationsReward[0].chance + (double) chest.customizationsReward[1].chance)
                {
                    // Second range: falls back to the first rarity before the third.
                    if (secondRarityAvailable)
                    {
                        this.slots.Add(new RewardSlotManager.SlotMeta(RewardSlotManager.SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[1].rarity, chest.customizationsReward[1].chance, chest.customizationsReward[1].displayChance));
                        MonoBehaviour.print("REWARD (PAID): Chose first customization " + chest.customizationsReward[1].rarity + " with chance " + roll + "%");
                    }
                    else if (firstRarityAvailable)
                    {
                        this.slots.Add(new RewardSlotManager.SlotMeta(RewardSlotManager.SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[0].rarity, chest.customizationsReward[0].chance, chest.customizationsReward[0].displayChance));
                        MonoBehaviour.print("REWARD (PAID) ANOTHER ATTEMPT: Chose first customization " + chest.customizationsReward[0].rarity + " with chance " + roll + " / " + chest.customizationsReward[0].chance);
                    }
                    else if (thirdRarityAvailable)
                    {
                        this.slots.Add(new RewardSlotManager.SlotMeta(RewardSlotManager.SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[2].rarity, chest.customizationsReward[2].chance, chest.customizationsReward[2].displayChance));
                        MonoBehaviour.print("REWARD (PAID) ANOTHER ATTEMPT: Chose first customization " + chest.customizationsReward[2].rarity + " with chance " + roll + "%");
                    }
                    else
                        MonoBehaviour.print("REWARD (PAID): TRIED ALL OPTIONS NO RARITY AVAILABLE");
                }
                else if ((double) roll < (double) chest.customizationsReward[0].chance + (double) chest.customizationsReward[1].chance + (double) chest.customizationsReward[2].chance)
                {
                    // Third range: falls back to the first rarity, then the second.
                    if (thirdRarityAvailable)
                    {
                        this.slots.Add(new RewardSlotManager.SlotMeta(RewardSlotManager.SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[2].rarity, chest.customizationsReward[2].chance, chest.customizationsReward[2].displayChance));
                        MonoBehaviour.print("REWARD (PAID): Chose first customization " + chest.customizationsReward[2].rarity + " with chance " + roll + "%");
                    }
                    else if (firstRarityAvailable)
                    {
                        this.slots.Add(new RewardSlotManager.SlotMeta(RewardSlotManager.SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[0].rarity, chest.customizationsReward[0].chance, chest.customizationsReward[0].displayChance));
                        MonoBehaviour.print("REWARD (PAID) ANOTHER ATTEMPT: Chose first customization " + chest.customizationsReward[0].rarity + " with chance " + roll + " / " + chest.customizationsReward[0].chance);
                    }
                    else if (secondRarityAvailable)
                    {
                        this.slots.Add(new RewardSlotManager.SlotMeta(RewardSlotManager.SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[1].rarity, chest.customizationsReward[1].chance, chest.customizationsReward[1].displayChance));
                        MonoBehaviour.print("REWARD (PAID) ANOTHER ATTEMPT: Chose first customization " + chest.customizationsReward[1].rarity + " with chance " + roll + "%");
                    }
                    else
                        MonoBehaviour.print("REWARD (PAID): TRIED ALL OPTIONS NO RARITY AVAILABLE");
                }
            }
        }
        else if (revealScreen.index == 99)
        {
            // Demo path: takes the first two candidates as they are, so at least two customization
            // rewards must be configured. InitializeSlot replaces their rarity with COMMON anyway.
            this.slots.Add(rarityMetaList[0]);
            this.slots.Add(rarityMetaList[1]);
        }
        else if (rarityMetaList.Count > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so each of n candidates is
            // picked with chance 1/n, whatever its configured chance. That chance is applied only
            // later, in InitializeSlot. An empty candidate list adds no customization slot.
            int index = Random.Range(0, rarityMetaList.ToArray().Length);
            MonoBehaviour.print("REWARD: Random number to pick a random rarity out of the options - " + index + " our of capacity of " + rarityMetaList.ToArray().Length);
            this.slots.Add(rarityMetaList[index]);
        }
        // Slots fill over later frames, so the skip button shown above stays active until the
        // coroutine finishes.
        this.StartCoroutine(this.SetUpSlots());
    }

    /// <summary>
    /// Counts items of the rarity that are still locked in GamePreferences: one per costume part
    /// whose pieces are all assigned (the top needs torso, shoulder and both forearms, the bottom
    /// needs bottom, thigh, shin and foot), one per paint job and one per wheel. Returns true when
    /// the total is above zero. Unlike GetPossibleCostumeRewards and GetPossibleVehicleRewards, it
    /// does not consult takenRewards.
    /// </summary>
    public bool IsRarityAvailable(ItemRarity rarity)
    {
        int costumeCount = 0;
        int totalCount = 0;
        foreach (PlayerCostumeSetting costume in PlayerCustomizations.Instance.costumes)
        {
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeHat.costumePart) && costume._Hat)
                ++costumeCount;
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeHead.costumePart) && costume._Head)
                ++costumeCount;
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeTop.costumePart) && (costume._Torso && costume._Shoulder && costume._ForearmFront && costume._ForearmBack))
                ++costumeCount;
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeBottom.costumePart) && (costume._Bottom && costume._Thigh && costume._Shin && costume._Foot))
                ++costumeCount;
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeProp.costumePart) && costume._Prop)
                ++costumeCount;
        }
        MonoBehaviour.print(costumeCount.ToString() + " " + rarity + " costume pieces are available to be unlocked");
        totalCount += costumeCount;
        int paintJobCount = 0;
        foreach (VehiclePaintJobs vehiclePaintJob in VehicleCustomizations.instance.vehiclePaintJobs)
        {
            foreach (VehiclePaintJobSetting paintJob in vehiclePaintJob.paintJobs)
            {
                // The vehicle id comes from the VehicleUpgradeManager on the same object as the
                // paint job list; unlock state is keyed by that id together with the item's unique
                // ID.
                string nonChangeableId = vehiclePaintJob.GetComponent<VehicleUpgradeManager>().nonChangeableID;
                if (paintJob._Rarity == rarity && !GamePreferences.Instance.IsVehiclePaintJobUnlocked(nonChangeableId, paintJob._UniqueID))
                    ++paintJobCount;
            }
        }
        MonoBehaviour.print(paintJobCount.ToString() + " " + rarity + " wheel parts are available to be unlocked");
        totalCount += paintJobCount;
        int wheelCount = 0;
        foreach (VehicleWheels vehicleWheel in VehicleCustomizations.instance.vehicleWheels)
        {
            foreach (VehicleWheelSetting wheel in vehicleWheel.wheels)
            {
                string nonChangeableId = vehicleWheel.GetComponent<VehicleUpgradeManager>().nonChangeableID;
                if (wheel._Rarity == rarity && !GamePreferences.Instance.IsVehicleWheelUnlocked(nonChangeableId, wheel._UniqueID))
                    ++wheelCount;
            }
        }
        MonoBehaviour.print(wheelCount.ToString() + " " + rarity + " paint jobs are available to be unlocked");
        totalCount += wheelCount;
        MonoBehaviour.print(totalCount.ToString() + " " + rarity + " in total are available to be unlocked");
        return totalCount > 0;
    }

    /// <summary>
    /// Each case fills the slots in order and waits interval seconds after each one unless
    /// hasRevealedAll is set. One entry goes to slot3, two to slot2 and slot3, three to slot2
    /// through slot4, four to slot1 through slot4, and five to all slots. Any other count matches
    /// no case, so no slot is filled and the buttons swap straight away.
    /// </summary>
    private IEnumerator SetUpSlots()
    {
        switch (this.slots.Count)
        {
            case 1:
                this.InitializeSlot(this.slots[0], this.slot3);
                if (!this.hasRevealedAll)
                {
                    // The flag is read again before every wait. A press during the reveal
                    // therefore fills the remaining slots at once, with no further waits.
                    yield return new WaitForSecondsRealtime(this.interval);
                    break;
                }
                break;
            case 2:
                this.InitializeSlot(this.slots[0], this.slot2);
                if (!this.hasRevealedAll)
                {
                    yield return new WaitForSecondsRealtime(this.interval);
                }
                this.InitializeSlot(this.slots[1], this.slot3);
                if (!this.hasRevealedAll)
                {
                    yield return new WaitForSecondsRealtime(this.interval);
                    break;
                }
                break;
            case 3:
                this.InitializeSlot(this.slots[0], this.slot2);
                if (!this.hasRevealedAll)
                {
                    yield return new WaitForSecondsRealtime(this.interval);
                }
                this.InitializeSlot(this.slots[1], this.slot3);
                if (!this.hasRevealedAll)
                {
                    yield return new WaitForSecondsRealtime(this.interval);
                }
                this.InitializeSlot(this.slots[2], this.slot4);
                if (!this.hasRevealedAll)
                {
                    yield return new WaitForSecondsRealtime(this.interval);
                    break;
                }
                break;
            case 4:
                this.InitializeSlot(this.slots[0], this.slot1);
                if (!this.hasRevealedAll)
                {
                    yield return new WaitForSecondsRealtime(this.interval);
                }
                this.InitializeSlot(this.slots[1], this.slot2);
                if (!this.hasRevealedAll)
                {
                    yield return new WaitForSecondsRealtime(this.interval);
                }
                this.InitializeSlot(this.slots[2], this.slot3);
                if (!this.hasRevealedAll)
                {
                    yield return new WaitForSecondsRealtime(this.interval);
                }
                this.InitializeSlot(this.slots[3], this.slot4);
                if (!this.hasRevealedAll)
                {
                    yield return new WaitForSecondsRealtime(this.interval);
                    break;
                }
                break;
            case 5:
                this.InitializeSlot(this.slots[0], this.slot1);
                if (!this.hasRevealedAll)
                {
                    yield return new WaitForSecondsRealtime(this.interval);
                }
                this.InitializeSlot(this.slots[1], this.slot2);
                if (!this.hasRevealedAll)
                {
                    yield return new WaitForSecondsRealtime(this.interval);
                }
                this.InitializeSlot(this.slots[2], this.slot3);
                if (!this.hasRevealedAll)
                {
                    yield return new WaitForSecondsRealtime(this.interval);
                }
                this.InitializeSlot(this.slots[3], this.slot4);
                if (!this.hasRevealedAll)
                {
                    yield return new WaitForSecondsRealtime(this.interval);
                }
                this.InitializeSlot(this.slots[4], this.slot5);
                if (!this.hasRevealedAll)
                {
                    yield return new WaitForSecondsRealtime(this.interval);
                    break;
                }
                break;
        }
        // If hasRevealedAll is already set here, the reveal was cut short by a press, so the
        // animations of filled slots jump to their end. Otherwise the reveal ran its course, and
        // setting the flag makes the next press save the rewards.
        if (this.hasRevealedAll)
        {
            if (this.slot1.isRevealed)
                this.slot1.SkipAnimation();
            if (this.slot2.isRevealed)
                this.slot2.SkipAnimation();
            if (this.slot3.isRevealed)
                this.slot3.SkipAnimation();
            if (this.slot4.isRevealed)
                this.slot4.SkipAnimation();
            if (this.slot5.isRevealed)
                this.slot5.SkipAnimation();
        }
        else
            this.hasRevealedAll = true;
        // The buttons swap only when the coroutine ends, even after a skip press.
        this.buttonSkip.SetActive(false);
        this.buttonDone.SetActive(true);
    }

    /// <summary>
    /// The same handler covers both presses. While hasRevealedAll is false it only raises the flag,
    /// and SetUpSlots then finishes the reveal. Once the flag is set, it saves and closes.
    /// </summary>
    public void OnButtonPressed()
    {
        if (!this.hasRevealedAll)
        {
            this.hasRevealedAll = true;
        }
        else
        {
            // Only slots marked revealed save their reward; slots left empty by the slot count are
            // skipped.
            if (this.slot1.isRevealed)
                this.slot1.SaveCollectedReward();
            if (this.slot2.isRevealed)
                this.slot2.SaveCollectedReward();
            if (this.slot3.isRevealed)
                this.slot3.SaveCollectedReward();
            if (this.slot4.isRevealed)
                this.slot4.SaveCollectedReward();
            if (this.slot5.isRevealed)
                this.slot5.SaveCollectedReward();
            AudioController.instance.PlayPurchaseCoins();
            this.revealScreen.OnButtonPressed();
            // The demo manager's coroutine is started by name, and the cloud save is not called on
            // this branch; outside the demo, the rewards saved above are pushed to the cloud.
            if (DemoLevelManager.Instance != null)
                DemoLevelManager.Instance.StartCoroutine("GoToMenu");
            else
                GamePreferences.Instance.SaveDataToCloud();
        }
    }

    /// <summary>
    /// Hands one entry to one slot. Coins, gift and gems are passed straight to the slot with the
    /// chest. A customization entry is first resolved to a concrete item; the item is added to
    /// takenRewards before it is revealed, so later slots in this opening exclude it. When no item
    /// results, the slot is reset instead.
    /// </summary>
    private void InitializeSlot(RewardSlotManager.SlotMeta slotMeta, RewardSlot rewardSlot)
    {
        switch (slotMeta.type)
        {
            case RewardSlotManager.SlotMeta.Type.REWARD:
                rewardSlot.RevealFreeGiftReward(this.chest);
                break;
            case RewardSlotManager.SlotMeta.Type.COINS:
                rewardSlot.RevealCoinReward(this.chest);
                break;
            case RewardSlotManager.SlotMeta.Type.GEMS:
                rewardSlot.RevealGemReward(this.chest);
                break;
            case RewardSlotManager.SlotMeta.Type.CUSTOMIZATION:
                MonoBehaviour.print("REWARD: Initializing customization reward slot");
                // Index -1 never rolls here: the rarity was already chosen in Initialize, so this
                // draws an item directly.
                if (this.revealScreen.index == -1)
                {
                    RewardCustomization.CustomizationRewardMeta reward = this.GetCustomizationReward(slotMeta);
                    if (reward != null)
                    {
                        this.takenRewards.Add(reward);
                        rewardSlot.RevealCustomizationReward(this.chest, reward);
                        MonoBehaviour.print("REWARD (PAID): Picked reward type " + reward.rewardType);
                        break;
                    }
                    rewardSlot.ResetCustomizationReward();
                    MonoBehaviour.print("REWARD (PAID): There was no customization reward with rarity for this chest available");
                    break;
                }
                else
                {
                    // Drawn before the demo check but read only on the chance path further down.
                    float roll = Random.value;
                    if (this.revealScreen.index == 99)
                    {
                        // The demo ignores the rarity and chance of the incoming entry and always
                        // asks for COMMON items.
                        RewardSlotManager.SlotMeta demoSlotMeta = new RewardSlotManager.SlotMeta(RewardSlotManager.SlotMeta.Type.CUSTOMIZATION, ItemRarity.COMMON, 100f, 100);

                        // While the counter is 0, a vehicle item is drawn; after one succeeds, the
                        // counter goes to 1 and every later demo slot draws a costume item. A
                        // failed vehicle draw leaves the counter at 0.
                        if (_demoItemCounter == 0)
                        {
                            RewardCustomization.CustomizationRewardMeta reward = GetDemoLevelItems(demoSlotMeta, 0);
                            if (reward == null)
                            {
                                rewardSlot.ResetCustomizationReward();
                                break;
                            }
                            this.takenRewards.Add(reward);
                            rewardSlot.RevealCustomizationReward(this.chest, reward);
                            _demoItemCounter++;

                        }
                        else
                        {
                            RewardCustomization.CustomizationRewardMeta reward = GetDemoLevelItems(demoSlotMeta, 1);
                            if (reward == null)
                            {
                                rewardSlot.ResetCustomizationReward();
                                break;
                            }
                            this.takenRewards.Add(reward);
                            rewardSlot.RevealCustomizationReward(this.chest, reward);
                        }

                        
                        break;
                    }
                    // Chance is in percent and roll lies between 0 and 1. For chance 25, a roll of
                    // 0.2 gives a reward and 0.3 resets the slot. A chance of 100 or more always
                    // passes.
                    if (roll <= slotMeta.chance / 100.0)
                    {
                        RewardCustomization.CustomizationRewardMeta reward = this.GetCustomizationReward(slotMeta);
                        if (reward != null)
                        {
                            this.takenRewards.Add(reward);
                            rewardSlot.RevealCustomizationReward(this.chest, reward);
                            MonoBehaviour.print("REWARD: Picked reward type " + reward.rewardType + " with a chance of " + roll + " out of " + slotMeta.chance);
                            break;
                        }
                        rewardSlot.ResetCustomizationReward();
                        MonoBehaviour.print("REWARD: There was no customization reward for this chest available");
                        break;
                    }
                    rewardSlot.ResetCustomizationReward();
                    MonoBehaviour.print("REWARD: random chance did not fall - " + roll + " > " + slotMeta.chance);
                    break;
                }
        }
    }

    /// <summary>
    /// type 1 draws a random costume item of the rarity. Any other type draws from the vehicle
    /// items, preferring those whose vehicleId is "jeep" and falling back to any vehicle item.
    /// Returns null when the chosen pool is empty.
    /// </summary>
    private RewardCustomization.CustomizationRewardMeta GetDemoLevelItems(RewardSlotManager.SlotMeta slotMeta, int type)
    {
        List<RewardCustomization.CustomizationRewardMeta> rewardList = null;

        List<RewardCustomization.CustomizationRewardMeta> availableVehicleRewards = new List<RewardCustomization.CustomizationRewardMeta>();

        if (type == 1)
        {
            rewardList = this.GetPossibleCostumeRewards(slotMeta.rarity);
        }
        else
        {
            rewardList = this.GetPossibleVehicleRewards(slotMeta.rarity);

            // Collects the "jeep" items apart from rewardList, so the fallback below still has the
            // full vehicle list.
            foreach (var item in rewardList)
            {
                if(item.vehicleId == "jeep")
                {
                    availableVehicleRewards.Add(item);
                }
                
            }

            // A non-empty "jeep" list returns here, so the general pick below only runs when no
            // "jeep" item is left.
            if (availableVehicleRewards.ToArray().Length > 0)
            {
                int index = Random.Range(0, availableVehicleRewards.ToArray().Length);
                return availableVehicleRewards[index];
            }
        }

        // Reached for costumes, or for vehicles without a "jeep" item; both lists already exclude
        // unlocked and taken items.
        if (rewardList.ToArray().Length > 0)
        {
            int index = Random.Range(0, rewardList.ToArray().Length);
            MonoBehaviour.print("REWARD: Randomly selecting a reward out of " + rewardList.ToArray().Length + " chose: " + index);
            return rewardList[index];
        }

        return null;
    }

    /// <summary>
    /// Pools the costume and vehicle items of the entry's rarity and picks one uniformly. With 3
    /// costume and 2 vehicle items, Random.Range(0, 5) gives each a 1 in 5 chance, so the kind with
    /// more items is picked more often. Returns null when both are empty.
    /// </summary>
    private RewardCustomization.CustomizationRewardMeta GetCustomizationReward(
        RewardSlotManager.SlotMeta slotMeta)
    {
        List<RewardCustomization.CustomizationRewardMeta> rewardList = this.GetPossibleCostumeRewards(slotMeta.rarity);
        rewardList.AddRange(this.GetPossibleVehicleRewards(slotMeta.rarity));
        if (rewardList.ToArray().Length > 0)
        {
            int index = Random.Range(0, rewardList.ToArray().Length);
            MonoBehaviour.print("REWARD: Randomly selecting a reward out of " + rewardList.ToArray().Length + " chose: " + index);
            return rewardList[index];
        }
        return null;
    }

    /// <summary>
    /// A costume gives up to five candidates, one per part (hat, head, top, bottom, prop). A part
    /// counts when it is still locked, all its pieces are assigned, and it has not been taken in
    /// this opening, matched by costume tag.
    /// </summary>
    private List<RewardCustomization.CustomizationRewardMeta> GetPossibleCostumeRewards(
        ItemRarity rarity)
    {
        List<RewardCustomization.CustomizationRewardMeta> rewardMetaList = new List<RewardCustomization.CustomizationRewardMeta>();
        foreach (PlayerCostumeSetting costume in PlayerCustomizations.Instance.costumes)
        {
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeHat.costumePart) && (costume._Hat != null && !this.HasRewardBeenTaken(RewardCustomization.CustomizationRewardMeta.RewardType.HAT, costume._CostumeTag)))
                rewardMetaList.Add(new RewardCustomization.CustomizationRewardMeta(RewardCustomization.CustomizationRewardMeta.RewardType.HAT, costume));
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeHead.costumePart) && (costume._Head != null && !this.HasRewardBeenTaken(RewardCustomization.CustomizationRewardMeta.RewardType.HEAD, costume._CostumeTag)))
                rewardMetaList.Add(new RewardCustomization.CustomizationRewardMeta(RewardCustomization.CustomizationRewardMeta.RewardType.HEAD, costume));
            // The top and bottom are offered only when all four of their pieces are assigned, the
            // same rule IsRarityAvailable counts by.
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeTop.costumePart) && (costume._Torso != null && costume._Shoulder != null && (costume._ForearmFront != null && costume._ForearmBack != null) && !this.HasRewardBeenTaken(RewardCustomization.CustomizationRewardMeta.RewardType.TOP, costume._CostumeTag)))
                rewardMetaList.Add(new RewardCustomization.CustomizationRewardMeta(RewardCustomization.CustomizationRewardMeta.RewardType.TOP, costume));
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeBottom.costumePart) && (costume._Bottom != null && costume._Thigh != null && (costume._Shin != null && costume._Foot != null) && !this.HasRewardBeenTaken(RewardCustomization.CustomizationRewardMeta.RewardType.BOTTOM, costume._CostumeTag)))
                rewardMetaList.Add(new RewardCustomization.CustomizationRewardMeta(RewardCustomization.CustomizationRewardMeta.RewardType.BOTTOM, costume));
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeProp.costumePart) && (costume._Prop != null && !this.HasRewardBeenTaken(RewardCustomization.CustomizationRewardMeta.RewardType.PROP, costume._CostumeTag)))
                rewardMetaList.Add(new RewardCustomization.CustomizationRewardMeta(RewardCustomization.CustomizationRewardMeta.RewardType.PROP, costume));
        }
        return rewardMetaList;
    }

    /// <summary>
    /// Lists every still-locked, untaken paint job and wheel of the rarity across all vehicles.
    /// Each candidate carries its vehicle id, which unlock checks are keyed by.
    /// </summary>
    private List<RewardCustomization.CustomizationRewardMeta> GetPossibleVehicleRewards(
        ItemRarity rarity)
    {
        List<RewardCustomization.CustomizationRewardMeta> rewardMetaList = new List<RewardCustomization.CustomizationRewardMeta>();
        foreach (VehiclePaintJobs vehiclePaintJob in VehicleCustomizations.instance.vehiclePaintJobs)
        {
            foreach (VehiclePaintJobSetting paintJob in vehiclePaintJob.paintJobs)
            {
                // Read for each item, though it depends only on the outer vehicle object.
                string nonChangeableId = vehiclePaintJob.GetComponent<VehicleUpgradeManager>().nonChangeableID;
                if (paintJob._Rarity == rarity && !GamePreferences.Instance.IsVehiclePaintJobUnlocked(nonChangeableId, paintJob._UniqueID) && !this.HasRewardBeenTaken(RewardCustomization.CustomizationRewardMeta.RewardType.PAINT_JOB, paintJob._UniqueID))
                    rewardMetaList.Add(new RewardCustomization.CustomizationRewardMeta(RewardCustomization.CustomizationRewardMeta.RewardType.PAINT_JOB, paintJob, nonChangeableId));
            }
        }
        foreach (VehicleWheels vehicleWheel in VehicleCustomizations.instance.vehicleWheels)
        {
            foreach (VehicleWheelSetting wheel in vehicleWheel.wheels)
            {
                string nonChangeableId = vehicleWheel.GetComponent<VehicleUpgradeManager>().nonChangeableID;
                if (wheel._Rarity == rarity && !GamePreferences.Instance.IsVehicleWheelUnlocked(nonChangeableId, wheel._UniqueID) && !this.HasRewardBeenTaken(RewardCustomization.CustomizationRewardMeta.RewardType.WHEEL, wheel._UniqueID))
                    rewardMetaList.Add(new RewardCustomization.CustomizationRewardMeta(RewardCustomization.CustomizationRewardMeta.RewardType.WHEEL, wheel, nonChangeableId));
            }
        }
        return rewardMetaList;
    }

    /// <summary>
    /// Costume types match on the costume tag of a taken entry of the same type, so the same
    /// costume's hat and head count as different items. Paint jobs and wheels match on their unique
    /// ID. Each lookup walks takenRewards linearly, which holds at most one entry per customization
    /// slot.
    /// </summary>
    private bool HasRewardBeenTaken(RewardCustomization.CustomizationRewardMeta.RewardType rewardType, string tag)
    {
        switch (rewardType)
        {
            case RewardCustomization.CustomizationRewardMeta.RewardType.HAT:
                foreach (RewardCustomization.CustomizationRewardMeta takenReward in this.takenRewards)
                {
                    if (takenReward.rewardType == rewardType && takenReward.costume._CostumeTag.Equals(tag))
                        return true;
                }
                return false;
            case RewardCustomization.CustomizationRewardMeta.RewardType.HEAD:
                foreach (RewardCustomization.CustomizationRewardMeta takenReward in this.takenRewards)
                {
                    if (takenReward.rewardType == rewardType && takenReward.costume._CostumeTag.Equals(tag))
                        return true;
                }
                return false;
            case RewardCustomization.CustomizationRewardMeta.RewardType.TOP:
                foreach (RewardCustomization.CustomizationRewardMeta takenReward in this.takenRewards)
                {
                    if (takenReward.rewardType == rewardType && takenReward.costume._CostumeTag.Equals(tag))
                        return true;
                }
                return false;
            case RewardCustomization.CustomizationRewardMeta.RewardType.BOTTOM:
                foreach (RewardCustomization.CustomizationRewardMeta takenReward in this.takenRewards)
                {
                    if (takenReward.rewardType == rewardType && takenReward.costume._CostumeTag.Equals(tag))
                        return true;
                }
                return false;
            case RewardCustomization.CustomizationRewardMeta.RewardType.PROP:
                foreach (RewardCustomization.CustomizationRewardMeta takenReward in this.takenRewards)
                {
                    if (takenReward.rewardType == rewardType && takenReward.costume._CostumeTag.Equals(tag))
                        return true;
                }
                return false;
            case RewardCustomization.CustomizationRewardMeta.RewardType.PAINT_JOB:
                foreach (RewardCustomization.CustomizationRewardMeta takenReward in this.takenRewards)
                {
                    if (takenReward.rewardType == rewardType && takenReward.paintJob._UniqueID.Equals(tag))
                        return true;
                }
                return false;
            case RewardCustomization.CustomizationRewardMeta.RewardType.WHEEL:
                foreach (RewardCustomization.CustomizationRewardMeta takenReward in this.takenRewards)
                {
                    if (takenReward.rewardType == rewardType && takenReward.wheel._UniqueID.Equals(tag))
                        return true;
                }
                return false;
            // Any other reward type counts as taken, so no such type is offered.
            default:
                return true;
        }
    }

    /// <summary>
    /// Resets the hint on every slot's gift reward, whether or not that slot is in use.
    /// </summary>
    public void ResetAdToolTips()
    {
        this.slot1.freeGiftReward.notLoadedHint.Reset();
        this.slot2.freeGiftReward.notLoadedHint.Reset();
        this.slot3.freeGiftReward.notLoadedHint.Reset();
        this.slot4.freeGiftReward.notLoadedHint.Reset();
        this.slot5.freeGiftReward.notLoadedHint.Reset();
    }

    /// <summary>
    /// Describes one planned slot. Its type selects the branch in InitializeSlot, and rarity and
    /// chance are read only for customization entries.
    /// </summary>
    public class SlotMeta
    {
        public RewardSlotManager.SlotMeta.Type type;
        public ItemRarity rarity;
        /// <summary>
        /// Percent on a 0 to 100 scale: Initialize compares it against a roll times 100, and
        /// InitializeSlot compares a 0 to 1 roll against it divided by 100.
        /// </summary>
        public float chance;
        /// <summary>
        /// Stored but never read in this class.
        /// </summary>
        public int displayChance;

        /// <summary>
        /// Leaves rarity at the enum's default and chance at 0. This is enough for coins, gift and
        /// gems, because InitializeSlot does not read those fields for them.
        /// </summary>
        public SlotMeta(RewardSlotManager.SlotMeta.Type type)
        {
            this.type = type;
        }

        public SlotMeta(
            RewardSlotManager.SlotMeta.Type type,
            ItemRarity rarity,
            float chance,
            int displayChance)
        {
            this.type = type;
            this.rarity = rarity;
            this.chance = chance;
            this.displayChance = displayChance;
        }

        public enum Type
        {
            REWARD,
            COINS,
            GEMS,
            CUSTOMIZATION,
        }
    }
}

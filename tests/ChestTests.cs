/*
 * Drives the chest screens end to end. Make builds each UI script on an object the way a scene
 * would, and fills its empty view fields with child objects found by reflection. Menu and Bar wire
 * the cards, slot bar, dialog and reveal screen together. Each test then presses the same button
 * handlers a player would, steps the host, and checks texts, colours, animator states and the slot
 * states saved in GamePreferences. Menu must run before Bar, which hands every slot the reveal
 * screen Menu makes, and save data a test wants loaded is written before the objects that read it
 * are built.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = Chest.ChestMeta.State;

public class ChestTests : GameTest
{
    /// <summary>
    /// Set by Menu and Bar in each test; a test that runs only Menu leaves the shop, cards, bar and
    /// dialog null unless it makes them itself.
    /// </summary>
    private ChestManager shop;
    private Chest[] cards;
    private PurchasedChestManager bar;
    private ChestDialogue dialog;
    private ChestRevealScreen reveal;
    private TicketCounter tickets;
    private CoinCounter wallet;
    private PlayerCustomizations wardrobe;
    private VehicleCustomizations garage;

    // The parts a scene wires into a UI script: made as children when the field is left empty.
    private static readonly Type[] Views = { typeof(GameObject), typeof(TextMeshProUGUI), typeof(Image), typeof(Animator), typeof(TooltipHint),
        typeof(ChestDialogueCustomizations), typeof(PurchasedChest), typeof(ChestPurchasedState), typeof(ChestUnlockedState), typeof(ChestOpenedState),
        typeof(MissingGemsDialogue), typeof(RewardSlotManager), typeof(RewardSlot), typeof(RewardCoins), typeof(RewardGems), typeof(RewardFreeGift),
        typeof(RewardCustomization), typeof(CustomizationRewardItem) };

    /// <summary>A UI object as the scene holds it (rect, canvas group, animator, image) with its view parts.</summary>
    private static T Make<T>(Transform parent = null) where T : Component
    {
        // Casts what the untyped overload returns, the component of type T, since T is a Component
        // the GameObject case does not arise here.
        return (T)Make(typeof(T), parent);
    }

    private static object Make(Type type, Transform parent)
    {
        // The object stays inactive until every view field is filled, so its scripts are switched
        // on only once nothing they expect is left empty.
        GameObject go = new GameObject(type.Name);
        go.SetActive(false);
        // With no parent given, SetParent returns at once because the new transform already has
        // none, so the object stays a root.
        go.transform.SetParent(parent);
        // Every object gets the rect, canvas group, animator and image whatever its type, which is
        // why Played can read the animator of any view part.
        go.AddComponent<RectTransform>();
        go.AddComponent<CanvasGroup>();
        go.AddComponent<Animator>();
        go.AddComponent<Image>();
        // For GameObject no component is made and the object itself is returned at the end; for
        // Image or Animator the one just added is reused rather than a second one added.
        Component component = type == typeof(GameObject) ? null : go.GetComponent(type) ?? go.AddComponent(type);
        // GetFields with NonPublic still omits private fields declared on base classes, so only
        // the type's own private fields and the visible inherited ones are considered.
        foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            Type element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            // A field is filled only if its type, or its array element type, is exactly one of
            // Views (a subclass does not match), it is not hidden, and it is public or marked
            // SerializeField, the fields Unity would serialize.
            if (!Views.Contains(element) || f.IsDefined(typeof(HideInInspector)) || !f.IsPublic && !f.IsDefined(typeof(SerializeField)))
            {
                continue;
            }
            if (!f.FieldType.IsArray)
            {
                // A field already set is kept; an empty one gets a new child built by this same
                // method, so nested parts such as a reward slot's reward views are filled in turn.
                f.SetValue(component, f.GetValue(component) ?? Make(element, go.transform));
            }
            else if (((Array)f.GetValue(component)).Length == 0)
            {
                // The array field must already hold an array; only an empty one is replaced,
                // always by four new children, and a non-empty one is kept as it is.
                Array parts = Array.CreateInstance(element, 4);
                for (int i = 0; i < 4; i++)
                {
                    parts.SetValue(Make(element, go.transform), i);
                }
                f.SetValue(component, parts);
            }
        }
        go.SetActive(true);
        // Casting to object lets the null component fall back to the GameObject in the GameObject
        // case.
        return (object)component ?? go;
    }

    /// <summary>The menu: boot managers with the wardrobe, the garage's vehicles, ads, wallets and the reveal screen.</summary>
    private void Menu()
    {
        // PlayerCustomizations goes on the object Managers returns; the tests keep it as the
        // wardrobe and set its costumes.
        wardrobe = Managers().AddComponent<PlayerCustomizations>();
        garage = Add<VehicleCustomizations>("Vehicles");
        Add<AdManager>("Ads");
        Add<UnityMainThreadDispatcher>("Dispatcher");
        tickets = Make<TicketCounter>();
        wallet = Make<CoinCounter>();
        reveal = Make<ChestRevealScreen>();
        // Every reveal in these tests uses this interval; Done relies on its six steps being
        // enough for all four rewards to show.
        reveal.slotManager.interval = 1;
        // Make leaves the reveal screen active, so it is hidden here; tests check that opening a
        // chest shows it and Done hides it again.
        reveal.gameObject.SetActive(false);
    }

    /// <summary>The chest shop: five ticket chest cards, the bar of five slots and the chest dialog.</summary>
    private void Bar()
    {
        dialog = Make<ChestDialogue>();
        bar = Make<PurchasedChestManager>();
        shop = Add<ChestManager>("Chests");
        cards = new Chest[5];
        for (int i = 0; i < 5; i++)
        {
            cards[i] = Make<Chest>();
            // Card i gets chest type i, costs 10·(i+1) tickets and takes i+1 hours: card 0 costs
            // 10 for 1 h and card 4 costs 50 for 5 h, the values the first test reads.
            cards[i].type = (Chest.Type)i;
            cards[i].cost = 10 * (i + 1);
            cards[i].hours = i + 1;
            cards[i].openNowCostGems = 10;
            // Each of the bar's slots chest1 to chest5 gets the one reveal screen, so Menu must
            // have run first or the slots get null.
            Slot(i + 1).chestRevealScreen = reveal;
        }
        (shop.chest1, shop.chest2, shop.chest3, shop.chest4, shop.chest5) = (cards[0], cards[1], cards[2], cards[3], cards[4]);
        (shop.chestDialogue, shop.purchasedManager, bar.chestDialogue) = (dialog, bar, dialog);
        (dialog.manager, dialog.purchasedManager) = (shop, bar);
    }

    /// <summary>
    /// Reads the bar's public field chest1 to chest5 by name; an index outside 1 to 5 gives a null
    /// FieldInfo and GetValue then throws.
    /// </summary>
    private PurchasedChest Slot(int index) => (PurchasedChest)typeof(PurchasedChestManager).GetField("chest" + index).GetValue(bar);

    /// <summary>
    /// Reads the saved slot meta rather than the slot view, so it is also what a restart would
    /// load.
    /// </summary>
    private static State Saved(int index) => GamePreferences.Instance.GetChestSlotMeta(index).state;

    /// <summary>
    /// The animator state last played on the object; the hint checks expect "Show" for the played
    /// hint and null for one never played.
    /// </summary>
    private static string Played(Component c) => c.GetComponent<Animator>().currentState;

    /// <summary>
    /// Two presses, as a player makes them: the card opens the dialog and the dialog confirms the
    /// purchase.
    /// </summary>
    private void Buy(int card)
    {
        cards[card].OnButtonPressed();
        dialog.OnPurchaseChest();
    }

    /// <summary>
    /// Presses the slot's purchased view to open the dialog, then confirms the unlock there.
    /// </summary>
    private void Unlock(int slot)
    {
        Slot(slot).purchasedState.OnButtonPressed();
        dialog.OnUnlockChest();
    }

    /// <summary>Presses Done on the reveal screen once every reward shows.</summary>
    private void Done()
    {
        // The steps come first and the Done button must be showing before it is pressed, so a
        // reward that never finishes revealing fails here.
        EngineHost.Step(6, 1f);
        Assert.True(reveal.slotManager.buttonDone.activeSelf);
        reveal.slotManager.OnButtonPressed();
        // The extra steps let the press take effect before callers check coins, unlocks and the
        // hidden screen.
        EngineHost.Step(2, 1f);
    }

    /// <summary>
    /// The hat sprite is the part the tests later unlock and check through HatUnlocked.
    /// </summary>
    private static PlayerCostumeSetting Costume(string tag, ItemRarity rarity) => Asset<PlayerCostumeSetting>("costumeTag", tag, "costumeRarity", rarity, "hat", new Sprite());

    private static bool HatUnlocked(PlayerCostumeSetting costume) => GamePreferences.Instance.IsCostumePartUnlocked(costume, CostumeHat.costumePart);

    /// <summary>
    /// Pairs the given rarities, in order, with chances 60, 30 and 10, so at most three may be
    /// given; COMMON, RARE, LEGENDARY gives the 60% and 10% that the dialog test reads.
    /// </summary>
    private static Chest.CustomizationReward[] Rarities(params ItemRarity[] rarities)
    {
        int[] chances = { 60, 30, 10 };
        return rarities.Select((r, i) => new Chest.CustomizationReward { rarity = r, chance = chances[i], displayChance = chances[i] }).ToArray();
    }

    [Fact]
    public void BuyingAChestSpendsItsTicketsAndFillsTheFirstFreeSlot()
    {
        Menu();
        Bar();
        // 30 tickets cover cards costing 10, 20 and 30 but not 40 or 50, so card 4 shows its cost
        // in red while card 0 shows it in white.
        tickets.tickets = 30;
        EngineHost.Step();
        Assert.Equal(("10", Color.white, "1 h"), (cards[0].costText.text, cards[0].costText.color, cards[0].timeText.text));
        Assert.Equal(("50", VariableReferences.redTextColor), (cards[4].costText.text, cards[4].costText.color));

        cards[0].OnButtonPressed();
        Assert.Equal(("Wooden chest", "10", "1 h"), (dialog.chestText.text, dialog.purchaseButtonText.text, dialog.timeText.text));
        dialog.OnPurchaseChest();
        // After the purchase 10 of the 30 tickets are spent both in the counter and in the save,
        // and only the first free slot is filled.
        EngineHost.Step(30);

        Assert.Equal((20, 20), (tickets.tickets, GamePreferences.Instance.GetTickets()));
        Assert.Equal((State.PURCHASED, Chest.Type.chest_wooden), (Saved(1), GamePreferences.Instance.GetChestSlotMeta(1).type));
        Assert.Equal(State.EMPTY, Saved(2));
        Assert.True(Slot(1).purchasedState.gameObject.activeInHierarchy);
        Assert.Equal("1 h", Slot(1).purchasedState.timeText.text);
        Assert.False(dialog.isBlockingWay);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BuyingShowsTheMatchingHintAndSpendsNothing(bool slotsFull)
    {
        Menu();
        // When slotsFull, all five slots are saved as purchased before Bar builds the bar, so it
        // loads them full.
        for (int i = 1; slotsFull && i <= 5; i++)
        {
            GamePreferences.Instance.SetChestSlot(i, new Chest.ChestMeta { state = State.PURCHASED });
        }
        Bar();
        // 5 tickets cannot pay for the 10-ticket card, while 100 could, so with full slots only
        // the full bar stops the purchase.
        tickets.tickets = slotsFull ? 100 : 5;
        EngineHost.Step();

        Buy(0);

        // Either way nothing is spent and slot 1 keeps its earlier state: empty when tickets were
        // short, purchased when the bar was full.
        Assert.Equal(slotsFull ? 100 : 5, tickets.tickets);
        Assert.Equal(slotsFull ? "Show" : null, Played(dialog.slotsFullHint));
        Assert.Equal(slotsFull ? null : "Show", Played(dialog.purchaseHint));
        Assert.Equal(slotsFull ? State.PURCHASED : State.EMPTY, Saved(1));
    }

    [Fact]
    public void OneChestUnlocksAtATimeOpensWhenItsTimeIsUpAndTheSlotsSurviveARestart()
    {
        Menu();
        Bar();
        tickets.tickets = 100;
        EngineHost.Step();
        // Three wooden chests go into slots 1, 2 and 3 in order.
        Buy(0);
        Buy(0);
        Buy(0);
        Unlock(1);
        // A second unlock while slot 1 is unlocking is refused with the unlocking hint, and slot 2
        // stays purchased.
        Unlock(2);
        Assert.Equal("Show", Played(dialog.unlockingHint));
        Assert.Equal((State.UNLOCKING, State.PURCHASED), (Saved(1), Saved(2)));
        EngineHost.Step(2, 1f);
        // The one-hour chest a couple of seconds into unlocking reads 00:59:5 and one more digit,
        // which StartsWith tolerates.
        Assert.StartsWith("00:59:5", Slot(1).unlockedState.timeText.text);

        Slot(1).unlockedState.elapsedHours = 1; // the game's own clock offset for testing: the hour has passed
        EngineHost.Step(2, 1f);
        Assert.Equal(State.OPENED, Saved(1));
        Assert.True(Slot(1).openedState.gameObject.activeSelf);
        // With slot 1 opened, slot 2 may now start unlocking; that unlocking state is what the
        // restart must keep.
        Unlock(2);

        // Menu and Bar are run again after Restart, and every slot view must come back from its
        // saved state alone.
        Restart();
        Menu();
        Bar();
        EngineHost.Step(2, 1f);
        Assert.Equal((State.OPENED, State.UNLOCKING, State.PURCHASED, State.EMPTY), (Saved(1), Saved(2), Saved(3), Saved(4)));
        Assert.True(Slot(1).openedState.gameObject.activeSelf);
        Assert.StartsWith("00:59:5", Slot(2).unlockedState.timeText.text);
        Assert.True(Slot(3).purchasedState.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(10)]
    [InlineData(4)]
    public void OpenNowCostsGemsThatShrinkWithTheTimeLeftOrAsksForMissingGems(int gems)
    {
        Menu();
        Bar();
        tickets.tickets = 100;
        wallet.gems = gems;
        EngineHost.Step();
        Buy(1);
        Unlock(1);
        Slot(1).unlockedState.elapsedHours = 1; // half of the bronze chest's two hours
        EngineHost.Step(2, 1f);
        // Every card's open-now price is 10 gems and half of the bronze chest's two hours is gone,
        // so it shows 5: 10 gems afford it, 4 are one short and the price is red.
        bool enough = gems >= 5;
        Assert.Equal(("5", enough ? Color.white : VariableReferences.redTextColor), (Slot(1).unlockedState.openNowCostText.text, Slot(1).unlockedState.openNowCostText.color));

        Slot(1).unlockedState.OnButtonPressed();
        Assert.Equal("5", dialog.openNowButtonText.text);
        dialog.OnOpenNowChest();

        // With 10 gems, 5 are spent and the chest opens; with 4, nothing is spent, it keeps
        // unlocking and the missing-gems dialog shows 1.
        Assert.Equal(enough ? gems - 5 : gems, wallet.gems);
        Assert.Equal(enough ? State.OPENED : State.UNLOCKING, Saved(1));
        Assert.Equal(!enough, bar.missingGems.isBlockingWay);
        if (!enough)
        {
            Assert.Equal("1", bar.missingGems.missingGemsText.text);
            // Adding the missing gem closes the missing-gems dialog after a few steps and turns
            // the dialog's price white.
            wallet.AddGems(1);
            EngineHost.Step(2, 1f);
            Assert.False(bar.missingGems.isBlockingWay);
            Assert.Equal(Color.white, dialog.openNowButtonText.color);
        }
    }

    [Fact]
    public void OpeningRevealsTheRewardsOneByOneAndDoneBanksThemAndEmptiesTheSlot()
    {
        Menu();
        PlayerCostumeSetting pirate = Costume("pirate", ItemRarity.COMMON);
        wardrobe.costumes = new[] { pirate };
        // Slot 1 is saved as already opened, with a time stamp of now, before Bar builds it.
        GamePreferences.Instance.SetChestSlot(1, new Chest.ChestMeta { state = State.OPENED, timeStamp = DateTime.Now.ToString() });
        Bar();
        Chest wooden = cards[0];
        (wooden.minCoinReward, wooden.maxCoinReward, wooden.minGemReward, wooden.maxGemReward) = (100, 100, 3, 3);
        (wooden.minFreeGiftCoins, wooden.maxFreeGiftCoins, wooden.shouldShowGift) = (300, 300, true);
        // Equal minimum and maximum make every reward exact: 100 coins, 3 gems, a 300-coin free
        // gift and a common costume at 100%, the pirate being the only costume.
        wooden.customizationsReward = Rarities(ItemRarity.COMMON);
        wooden.customizationsReward[0].chance = 100;
        EngineHost.Step();

        Slot(1).openedState.OnButtonPressed();
        EngineHost.Step(40);
        RewardSlotManager m = reveal.slotManager;
        RewardSlot[] slots = { m.slot1, m.slot2, m.slot3, m.slot4 };
        // After many steps the first reward alone is revealed; the rest follow over the next
        // steps.
        Assert.Equal((true, false), (slots[0].isRevealed, slots[1].isRevealed));
        EngineHost.Step(4, 1f);
        // The reward slots hold, in order, the coins, the free gift, the gems and the costume.
        Assert.Equal("100", slots[0].coinReward.amountText.text);
        Assert.True(slots[1].freeGiftReward.gameObject.activeSelf);
        Assert.Equal("3", slots[2].gemReward.amountText.text);
        Assert.True(slots[3].customizationReward.hat.gameObject.activeSelf);
        Assert.Equal("costume_pirate", slots[3].customizationReward.rewardText.text);

        slots[1].freeGiftReward.OnButtonPressed(); // the rewarded video is watched to the end
        EngineHost.Step();
        // The watched gift turns its slot into a 300-coin reward.
        Assert.Equal("300", slots[1].coinReward.amountText.text);
        Done();

        // 400 coins are the 100 from the chest plus the 300 from the gift, beside the 3 gems.
        Assert.Equal((400, 3), (GamePreferences.Instance.GetCoins(), GamePreferences.Instance.GetGems()));
        Assert.True(HatUnlocked(pirate));
        Assert.Equal(State.EMPTY, Saved(1));
        Assert.False(reveal.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("wheel")]
    [InlineData("paint")]
    [InlineData("none")]
    public void TheRolledItemIsOneStillLockedAndDoneUnlocksIt(string locked)
    {
        Menu();
        GameObject jeep = new GameObject("Jeep");
        jeep.SetActive(false);
        jeep.AddComponent<VehicleUpgradeManager>().nonChangeableID = "jeep";
        garage.vehicleWheels = new[] { jeep.AddComponent<VehicleWheels>() };
        garage.vehiclePaintJobs = new[] { jeep.AddComponent<VehiclePaintJobs>() };
        garage.vehicleWheels[0].wheels = new[] { Asset<VehicleWheelSetting>("uniqueID", "spikes", "rarity", ItemRarity.RARE) };
        garage.vehiclePaintJobs[0].paintJobs = new[] { Asset<VehiclePaintJobSetting>("uniqueID", "flames", "rarity", ItemRarity.RARE) };
        // Each item not named by locked is unlocked beforehand, so "none" leaves nothing locked.
        if (locked != "wheel")
        {
            GamePreferences.Instance.SetVehicleWheelUnlocked("jeep", "spikes");
        }
        if (locked != "paint")
        {
            GamePreferences.Instance.SetVehiclePaintJobUnlocked("jeep", "flames");
        }
        DailyChest daily = Make<DailyChest>();
        (daily.chestRevealScreen, daily.hours, daily.customizationsRewards) = (reveal, 1, Rarities(ItemRarity.RARE));
        // The only roll is a rare item at 100%, and the only rare items are the jeep's spikes
        // wheel and flames paint job.
        daily.customizationsRewards[0].chance = 100;
        EngineHost.Step();

        daily.OnAvailableChestPressed();
        EngineHost.Step(3, 1f);
        RewardCustomization reward = reveal.slotManager.slot3.customizationReward;
        // Only the still-locked item is shown, and with nothing locked the third slot stays
        // unrevealed.
        Assert.Equal((locked == "wheel", locked == "paint"), (reward.wheel.gameObject.activeInHierarchy, reward.paintJob.gameObject.activeInHierarchy));
        Assert.Equal(locked != "none", reveal.slotManager.slot3.isRevealed);
        Done();

        // Both items end unlocked in every case: the rolled one through Done, the other
        // beforehand.
        Assert.True(GamePreferences.Instance.IsVehicleWheelUnlocked("jeep", "spikes"));
        Assert.True(GamePreferences.Instance.IsVehiclePaintJobUnlocked("jeep", "flames"));
    }

    [Fact]
    public void DailyChestOpensAtFirstPlayThenWaitsItsIntervalShowingTheTimeLeft()
    {
        Menu();
        // This test makes its own dialog since it does not run Bar.
        dialog = Make<ChestDialogue>();
        DailyChest daily = Make<DailyChest>();
        (daily.chestRevealScreen, daily.chestDialog, daily.hours, daily.minCoinReward, daily.maxCoinReward) = (reveal, dialog, 1, 100, 100);
        EngineHost.Step();
        // At first play the daily chest is available at once and its timer reads zero.
        Assert.Equal((true, "00:00:00"), (daily.availableChest.activeSelf, daily.timerText.text));

        daily.OnAvailableChestPressed();
        Done();
        Assert.Equal(100, GamePreferences.Instance.GetCoins());
        Assert.True(daily.unavailableChest.activeSelf);
        // After opening, the one-hour wait has begun, so the timer reads 00:59:5 and a digit.
        Assert.StartsWith("00:59:5", daily.timerText.text);
        dialog.coinRewards.SetActive(false); // as a chest without coins left it
        daily.OnUnavailableChestPressed();
        // Pressing the waiting chest opens the dialog as a free chest with the same time left, and
        // shows the coin range again though it was hidden.
        Assert.Equal(("Free chest", daily.timerText.text), (dialog.chestText.text, dialog.timeText.text));
        Assert.Equal((true, "100 - 100"), (dialog.coinRewards.activeSelf, dialog.coinsText.text));

        // Setting elapsedHours to 1 passes the hour, and the chest is available again on the next
        // step.
        daily.elapsedHours = 1;
        EngineHost.Step(1, 1f);
        Assert.True(daily.availableChest.activeSelf);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void VipChestOpensOnlyForVipPlayers(bool vip)
    {
        Menu();
        // The test itself sets the saved VIP flag (as a bought subscription would) to reach the VIP path.
        GamePreferences.Instance.SetVipPurchased(vip);
        VipChest chest = Make<VipChest>();
        (chest.chestRevealScreen, chest.hours, chest.minCoinReward, chest.maxCoinReward) = (reveal, 1, 100, 100);
        EngineHost.Step();
        // Without VIP the chest is never available and its timer reads Unavailable.
        Assert.Equal((vip, vip ? "00:00:00" : "Unavailable"), (chest.availableChest.activeSelf, chest.timerText.text));
        if (vip)
        {
            chest.OnAvailableChestPressed();
            Done();
            Assert.Equal(100, GamePreferences.Instance.GetCoins());
            // Opening saves a VIP chest time stamp, from which the one-hour wait is counted.
            Assert.False(string.IsNullOrEmpty(GamePreferences.Instance.GetVipChestTimeStamp()));
            Assert.True(chest.unavailableChest.activeSelf);
            Assert.StartsWith("00:59:5", chest.timerText.text);
        }
    }

    /// <summary>
    /// Builds a diamond chest costing the given gems, with fixed 200 coins, the given guaranteed
    /// rarity and 60/30/10 chances; it has its own dialog holding the reveal screen.
    /// </summary>
    private PaidChest Paid(int cost, ItemRarity guaranteed)
    {
        PaidChestDialog paidDialog = Make<PaidChestDialog>();
        paidDialog.chestRevealScreen = reveal;
        PaidChest chest = Make<PaidChest>();
        (chest.chestDialog, chest.purchaseCost, chest.guaranteedReward, chest.type) = (paidDialog, cost, guaranteed, PaidChest.Type.chest_diamond);
        (chest.minCoinsReward, chest.maxCoinsReward) = (200, 200);
        chest.customizationsReward = Rarities(ItemRarity.COMMON, ItemRarity.RARE, ItemRarity.LEGENDARY);
        return chest;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PaidChestIsOfferedOnlyWhileItsRarityIsStillLocked(bool locked)
    {
        Menu();
        // The knight is the only legendary costume, so unlocking its hat leaves no legendary item
        // and the guaranteed-legendary chest turns unavailable.
        wardrobe.costumes = new[] { Costume("knight", ItemRarity.LEGENDARY), Costume("farmer", ItemRarity.COMMON) };
        if (!locked)
        {
            GamePreferences.Instance.SetCostumePartUnlocked("knight", CostumeHat.costumePart);
        }
        PaidChest chest = Paid(40, ItemRarity.LEGENDARY);
        EngineHost.Step();
        Assert.Equal((locked, !locked), (chest.availableState.activeSelf, chest.unavailableState.activeSelf));
    }

    [Theory]
    [InlineData(50)]
    [InlineData(30)]
    public void BuyingAPaidChestSpendsGemsAndRevealsTheGuaranteedItemOrAsksForMissingGems(int gems)
    {
        Menu();
        PlayerCostumeSetting knight = Costume("knight", ItemRarity.LEGENDARY);
        wardrobe.costumes = new[] { knight, Costume("farmer", ItemRarity.COMMON) };
        // Unlocking the farmer leaves the legendary knight as the only locked costume.
        GamePreferences.Instance.SetCostumePartUnlocked("farmer", CostumeHat.costumePart);
        wallet.gems = gems;
        PaidChest chest = Paid(40, ItemRarity.LEGENDARY);
        EngineHost.Step();
        // The chest costs 40 gems: 50 is enough and leaves 10, while 30 is 10 short, the number
        // the missing-gems dialog shows.
        bool enough = gems >= 40;
        Assert.Equal(enough ? Color.white : VariableReferences.redTextColor, chest.purchaseCostText.color);

        chest.OnPurchaseButtonPressed();
        Assert.Equal(("Diamond chest", "200 - 200"), (chest.chestDialog.titleText.text, chest.chestDialog.coinRewardText.text));
        chest.chestDialog.OnPurchaseButtonPressed();

        Assert.Equal(enough ? gems - 40 : gems, wallet.gems);
        Assert.Equal(!enough, chest.chestDialog.missingGemsDialog.isBlockingWay);
        Assert.Equal(enough, reveal.gameObject.activeSelf);
        if (enough)
        {
            Done();
            Assert.True(HatUnlocked(knight));
            Assert.Equal(200, GamePreferences.Instance.GetCoins());
        }
        else
        {
            Assert.Equal("10", chest.chestDialog.missingGemsDialog.missingGemsText.text);
            Transition();
            chest.chestDialog.missingGemsDialog.OnShopButtonPressed();
            // The shop button closes the chest dialog and flags the gem shop to be shown.
            Assert.Equal((false, true), (chest.chestDialog.isBlockingWay, GameStateManager.Instance.shouldShowGemShop));
        }
    }

    [Fact]
    public void ChestDialogListsTheRaritiesWithTheirChancesLeavingOutThoseWithNothingLocked()
    {
        Menu();
        PlayerCostumeSetting[] costumes = { Costume("farmer", ItemRarity.COMMON), Costume("pilot", ItemRarity.RARE), Costume("knight", ItemRarity.LEGENDARY) };
        wardrobe.costumes = costumes;
        // Only the pilot, the rare costume, is unlocked, so the rare row is hidden while common
        // and legendary show their 60% and 10%.
        GamePreferences.Instance.SetCostumePartUnlocked("pilot", CostumeHat.costumePart);
        Bar();
        cards[2].customizationsReward = Rarities(ItemRarity.COMMON, ItemRarity.RARE, ItemRarity.LEGENDARY);
        EngineHost.Step();

        cards[2].OnButtonPressed();
        ChestDialogueCustomizations parts = dialog.customizations;
        Assert.Equal((true, false, true), (parts.commonParts.activeSelf, parts.rareParts.activeSelf, parts.legendaryParts.activeSelf));
        Assert.Equal(("60%", "10%"), (parts.commonChance.text, parts.legendaryChance.text));
        Assert.False(dialog.coinRewards.activeSelf);

        GamePreferences.Instance.SetCostumePartUnlocked("farmer", CostumeHat.costumePart);
        GamePreferences.Instance.SetCostumePartUnlocked("knight", CostumeHat.costumePart);
        (cards[2].minCoinReward, cards[2].maxCoinReward) = (100, 200);
        // Once every costume is unlocked the customizations panel is hidden and the coin range 100
        // - 200 is listed instead.
        cards[2].OnButtonPressed();
        Assert.False(parts.gameObject.activeSelf);
        Assert.Equal((true, "100 - 200"), (dialog.coinRewards.activeSelf, dialog.coinsText.text));
    }

    [Fact]
    public void CloudRestoreRedrawsTheCardsAndReplaysTheRestoredSlots()
    {
        Menu();
        Bar();
        ChestScreenRefresher refresher = Add<ChestScreenRefresher>("Connection");
        (refresher.Chests, refresher.ChestManagers) = (cards, new[] { shop });
        EngineHost.Step();
        // What the restore leaves: the wallet set from the cloud and a slot as the server's JSON.
        tickets.tickets = 50;
        // Slot 2 arrives as raw JSON numbers; the checks below read state 1 as PURCHASED and type
        // 3 as chest_gold.
        GamePreferences.Instance.CurrentPreferenceObj["chest_slot_meta2"] = new SimpleJson2.JsonObject { ["state"] = 1L, ["type"] = 3L, ["timeStamp"] = "" };

        refresher.UpdateScreen();

        Assert.Equal(Color.white, cards[4].costText.color);
        Assert.True(Slot(2).purchasedState.gameObject.activeSelf);
        Assert.Equal((State.PURCHASED, Chest.Type.chest_gold), (Saved(2), GamePreferences.Instance.GetChestSlotMeta(2).type));
    }
}

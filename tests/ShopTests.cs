/*
 * Tests the gem shop, the special offers and the double tickets panel on the engine host. Each
 * test builds a store, a wallet and the panel from inactive objects with their fields filled, then
 * steps frames and asserts on texts, colours, active states and saved preferences. The Purchaser's
 * products map gives each product its price string, and prices appear only once it is filled. Pay
 * marks a product as paid so the next press grants it, while a press without payment grants
 * nothing. Time-based panels are driven by writing timestamps into GamePreferences and stepping
 * frames.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    private static TextMeshProUGUI Text() => Add<TextMeshProUGUI>("Text");

    /// <summary>
    /// Returns a component on an inactive object, so its fields can be set before it wakes.
    /// </summary>
    private static T Hidden<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    // The store (with its product list, or not ready yet) and the menu wallet holding the gems and 100 coins.
    private static Purchaser Player(int gems, bool storeReady = true)
    {
        Purchaser store = Add<Purchaser>("Purchaser");
        // Without prices the store counts as not ready, which a gem pack shows as Unavailable.
        if (storeReady)
        {
            Prices(store);
        }
        GamePreferences.Instance.SetGems(gems);
        GamePreferences.Instance.SetCoins(100);
        // The wallet is activated only after its fields are filled. Tests later reach it through
        // CoinCounter.instance to read gem text and add gems.
        CoinCounter wallet = Hidden<CoinCounter>("Wallet");
        wallet.coinText = Text();
        wallet.gemText = Text();
        wallet.coinAnimator = Add<Animator>("Coins");
        wallet.gemAnimator = Add<Animator>("Gems");
        wallet.gameObject.SetActive(true);
        return store;
    }

    /// <summary>
    /// Adds one price per special offer, built from the offer's enum value, so every offer has a
    /// price once the store is ready.
    /// </summary>
    private static void Prices(Purchaser store)
    {
        store.products["gem_pack_0"] = "$0.99";
        store.products["gem_pack_1"] = "$4.99";
        store.products["vip_subscription"] = "$9.99";
        foreach (SpecialOffer.SpecialOffers offer in Enum.GetValues(typeof(SpecialOffer.SpecialOffers)))
        {
            store.products[offer.ToString()] = "$" + (int)offer + ".99";
        }
    }

    private static MissingGemsDialogue MissingGems()
    {
        MissingGemsDialogue dialog = Hidden<MissingGemsDialogue>("Missing gems");
        dialog.missingGemsText = Text();
        return dialog;
    }

    private static T Pack<T>() where T : Component
    {
        T pack = Add<T>(typeof(T).Name);
        EngineHost.Set(pack, "rewardText", Text());
        return EngineHost.Set(pack, "costText", Text());
    }

    // The gem shop panel: 500 coins for 50 gems, gem packs of 100 and 600 gems, and the VIP tile.
    private static ShopManager Shop(bool open = true)
    {
        ShopManager shop = Hidden<ShopManager>("Gem shop");
        shop.missingGems = MissingGems();
        shop.vipOffer = new GameObject("VIP");
        shop.vipOffer.AddComponent<VipOffer>().priceText = Text();
        shop.coinPacks = new[] { new ShopManager.CoinPackData { coins = 500, costGems = 50, coinPack = Pack<CoinPack>() } };
        shop.gemPacks = new[] { new ShopManager.GemPackData { gems = 100, gemPack = Pack<GemPack>() }, new ShopManager.GemPackData { gems = 600, gemPack = Pack<GemPack>() } };
        // With open false the shop stays hidden, so it fills its prices only when something such
        // as the main menu activates it.
        shop.gameObject.SetActive(open);
        return shop;
    }

    [Fact]
    public void GemPacksShowTheStorePricesOnceReadyAndGrantGemsOnlyForAPaidPurchase()
    {
        Managers();
        // The store starts with no prices, so the 600 gem pack shows its reward but Unavailable as
        // its cost.
        Purchaser store = Player(0, false);
        ShopManager shop = Shop();
        EngineHost.Step();
        GemPack pack = shop.gemPacks[1].gemPack;
        Assert.Equal("600", pack.rewardText.text);
        Assert.Equal("Unavailable", pack.costText.text);

        // Once prices arrive, one step is enough for the pack to show its price.
        Prices(store);
        EngineHost.Step();
        Assert.Equal("$4.99", pack.costText.text);
        // Pressing without a paid purchase grants no gems, so the 50 gem coin pack stays red at 0
        // gems.
        pack.OnButtonPressed();
        EngineHost.Step();
        Assert.Equal(0, GamePreferences.Instance.GetGems());
        Assert.Equal(VariableReferences.redTextColor, shop.coinPacks[0].coinPack.costText.color);

        // After Pay, the press grants 600 gems and the wallet shows them. The coin pack turns
        // white because 600 covers its cost of 50.
        store.Pay("gem_pack_1");
        pack.OnButtonPressed();
        EngineHost.Step();
        Assert.Equal(600, GamePreferences.Instance.GetGems());
        Assert.Equal("600", CoinCounter.instance.gemText.text);
        Assert.Equal(Color.white, shop.coinPacks[0].coinPack.costText.color);
    }

    /// <summary>
    /// With 80 gems the 50 gem pack is affordable: coins go from 100 to 600 and gems drop to 30,
    /// which turns the price red. With 30 gems nothing is spent, and the missing gems dialog shows
    /// 50 - 30 = 20.
    /// </summary>
    [Theory]
    [InlineData(80, true)]
    [InlineData(30, false)]
    public void CoinPacksSwapGemsForCoinsOrOpenTheMissingGemsDialog(int gems, bool bought)
    {
        Managers();
        Player(gems);
        ShopManager shop = Shop();
        EngineHost.Step();
        CoinPack pack = shop.coinPacks[0].coinPack;
        Assert.Equal("500", pack.rewardText.text);
        Assert.Equal("50", pack.costText.text);
        Assert.Equal(bought ? Color.white : VariableReferences.redTextColor, pack.costText.color);

        pack.OnButtonPressed();
        EngineHost.Step();

        Assert.Equal(bought ? 600 : 100, GamePreferences.Instance.GetCoins());
        Assert.Equal(30, GamePreferences.Instance.GetGems());
        Assert.Equal(VariableReferences.redTextColor, pack.costText.color);
        Assert.Equal(!bought, shop.missingGems.gameObject.activeSelf);
        if (!bought)
        {
            Assert.Equal("20", shop.missingGems.missingGemsText.text);
            // Adding the 20 missing gems through the wallet brings the total to 50. Within 30
            // frames the price turns white and the dialog closes.
            CoinCounter.instance.AddGems(20);
            EngineHost.Step(30);
            Assert.Equal(Color.white, pack.costText.color);
            Assert.False(shop.missingGems.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// The tile is active with the store price only for a non-VIP player once prices are loaded.
    /// Otherwise it is hidden and its price text stays empty.
    /// </summary>
    [Theory]
    [InlineData(false, true, "$9.99")]
    [InlineData(true, true, null)]
    [InlineData(false, false, null)]
    public void TheVipTileShowsItsPriceOnlyToANonVipPlayerOnceTheStoreIsReady(bool vip, bool storeReady, string price)
    {
        Managers();
        Player(0, storeReady);
        GamePreferences.Instance.SetVipPurchased(vip);
        ShopManager shop = Shop();
        EngineHost.Step(20);
        Assert.Equal(price != null, shop.vipOffer.activeSelf);
        Assert.Equal(price ?? "", shop.vipOffer.GetComponent<VipOffer>().priceText.text);
    }

    private static SpecialOffer Offer(SpecialOfferManager manager, SpecialOffer.SpecialOffers id)
    {
        SpecialOffer offer = Add<SpecialOffer>(id.ToString());
        offer.offerId = id;
        offer.manager = manager;
        offer.priceText = Text();
        offer.vehicleText = new GameObject("Vehicle text");
        return offer;
    }

    // The shop's special offers: the starter pack, then BTR, superhero and quad offers in turn.
    private static SpecialOfferManager Offers()
    {
        SpecialOfferManager manager = Hidden<SpecialOfferManager>("Special offers");
        manager.timeText = Text();
        manager.specialOfferHeader = new GameObject("Header");
        manager.starterPackOffer = Offer(manager, SpecialOffer.SpecialOffers.STARTER_PACK);
        manager.specialOffers = new[] { SpecialOffer.SpecialOffers.BTR_OFFER, SpecialOffer.SpecialOffers.SUPERHERO_OFFER, SpecialOffer.SpecialOffers.QUAD_OFFER }
            .Select(id => Offer(manager, id)).ToArray();
        manager.gameObject.SetActive(true);
        // Two steps after activation let the manager choose its offer and fill the countdown
        // before the test reads them.
        EngineHost.Step(2, 1f);
        return manager;
    }

    /// <summary>
    /// Lists the names of the active offers, starter pack first, joined by commas. An empty string
    /// means no offer is showing.
    /// </summary>
    private static string Showing(SpecialOfferManager manager)
    {
        return string.Join(",", manager.specialOffers.Prepend(manager.starterPackOffer).Where(o => o.gameObject.activeSelf).Select(o => o.name));
    }

    // A day passes: the running countdown ends.
    private static void DayPasses()
    {
        // Moving the stamp one day and one second back makes the running countdown expire on the
        // following steps.
        GamePreferences.Instance.SetSpecialOfferTimeStamp(DateTime.Now.AddDays(-1).AddSeconds(-1).ToString());
        EngineHost.Step(2, 1f);
    }

    [Fact]
    public void TheStarterPackComesFirstThenTheOffersTakeDailyTurnsSkippingBoughtOnesAcrossARestart()
    {
        Managers();
        Player(0);
        // SUPERHERO_OFFER is bought beforehand, so the rotation must skip it.
        GamePreferences.Instance.SetSpecialOfferPurchased("SUPERHERO_OFFER");
        SpecialOfferManager offers = Offers();
        // A fresh player sees the starter pack, with a countdown just under 24 hours.
        Assert.Equal("STARTER_PACK", Showing(offers));
        Assert.Equal("$0.99", offers.starterPackOffer.priceText.text);
        Assert.StartsWith("23:59:5", offers.timeText.text);

        // Each passing day advances the rotation: first BTR, then QUAD, because SUPERHERO is
        // already bought.
        DayPasses();
        Assert.Equal("BTR_OFFER", Showing(offers));
        DayPasses();
        Assert.Equal("QUAD_OFFER", Showing(offers));
        Assert.StartsWith("23:59:5", offers.timeText.text);

        // After a restart the saved rotation state brings back QUAD, and the next day wraps around
        // to BTR.
        Restart();
        Managers();
        Player(0);
        offers = Offers();
        Assert.Equal("QUAD_OFFER", Showing(offers));
        DayPasses();
        Assert.Equal("BTR_OFFER", Showing(offers));
    }

    [Theory]
    [InlineData(false, "QUAD_OFFER")]
    [InlineData(true, "")]
    public void APaidSpecialOfferGrantsItsGoodsIsMarkedBoughtAndTheNextOfferFollows(bool othersBought, string next)
    {
        Managers();
        Purchaser store = Player(10);
        if (othersBought)
        {
            GamePreferences.Instance.SetSpecialOfferPurchased("BTR_OFFER");
            GamePreferences.Instance.SetSpecialOfferPurchased("QUAD_OFFER");
        }
        // Index 1 with a fresh timestamp puts SUPERHERO_OFFER, the second entry of specialOffers,
        // on show.
        GamePreferences.Instance.SetSpecialOfferIndex(1);
        GamePreferences.Instance.SetSpecialOfferTimeStamp(DateTime.Now.ToString());
        SpecialOfferManager offers = Offers();
        SpecialOffer offer = offers.specialOffers[1];
        offer.vehicleToUnlock = EngineHost.Prefab("Police car").AddComponent<VehicleUpgradeManager>();
        offer.vehicleToUnlock.nonChangeableID = "police";
        offer.gems = 50;
        offer.coins = 1000;
        offer.paintJobs = new[] { Asset<VehiclePaintJobSetting>("uniqueID", "Police Stripes", "vehicle", VehicleUpgradeManager.Vehicle.Jeep) };
        offer.vehicleWheels = new[] { Asset<VehicleWheelSetting>("uniqueID", "Police Rims", "vehicle", VehicleUpgradeManager.Vehicle.Jeep) };
        PlayerCostumeSetting costume = Asset<PlayerCostumeSetting>("costumeTag", "Cop", "costumeRarity", ItemRarity.COMMON);
        offer.costumes = new[] { costume };
        Assert.Equal("SUPERHERO_OFFER", Showing(offers));

        // A press before payment changes nothing: the offer stays, the vehicle stays locked and
        // gems stay at 10.
        offer.OnButtonPressed();
        EngineHost.Step();
        Assert.Equal("SUPERHERO_OFFER", Showing(offers));
        Assert.False(GamePreferences.Instance.IsVehiclePurchased("police"));
        Assert.Equal(10, GamePreferences.Instance.GetGems());

        // After Pay, the press grants every item. Gems become 10 + 50 = 60 and coins 100 + 1000 =
        // 1100. The vehicle is unlocked by its nonChangeableID, the paint job and wheels for the
        // Jeep, and all five costume parts.
        store.Pay("SUPERHERO_OFFER");
        offer.OnButtonPressed();
        EngineHost.Step();

        Assert.True(GamePreferences.Instance.IsVehiclePurchased("police"));
        Assert.Equal(60, GamePreferences.Instance.GetGems());
        Assert.Equal(1100, GamePreferences.Instance.GetCoins());
        Assert.True(GamePreferences.Instance.IsVehiclePaintJobUnlocked("Jeep", "Police Stripes"));
        Assert.True(GamePreferences.Instance.IsVehicleWheelUnlocked("Jeep", "Police Rims"));
        Assert.True(new[] { CostumeHat.costumePart, CostumeHead.costumePart, CostumeTop.costumePart, CostumeBottom.costumePart, CostumeProp.costumePart }
            .All(part => GamePreferences.Instance.IsCostumePartUnlocked(costume, part)));
        // The offer is saved as bought and the rotation moves on. It goes to QUAD_OFFER at index
        // 2, or, when BTR and QUAD are bought too, to no offer, with the header hidden and the
        // stored index at -10.
        Assert.True(GamePreferences.Instance.IsSpecialOfferPurchased("SUPERHERO_OFFER"));
        Assert.Equal(next, Showing(offers));
        Assert.Equal(!othersBought, offers.specialOfferHeader.activeSelf);
        Assert.Equal(othersBought ? -10 : 2, GamePreferences.Instance.GetSpecialOfferIndex(-1));
    }

    // The double-tickets panel: 10 minutes per video, 60 free VIP minutes every 24 hours; the slider stands at 30 minutes.
    private static DoubleTickets Doubler(int gems, bool vip)
    {
        Managers();
        Player(gems);
        GamePreferences.Instance.SetVipPurchased(vip);
        Add<AdManager>("Ads");
        DoubleTickets doubler = Hidden<DoubleTickets>("Double tickets");
        doubler.missingGems = MissingGems();
        doubler.vipDialog = Hidden<VipDialog>("VIP dialog");
        doubler.vipDialog.doubleTickets = doubler;
        doubler.vipDialog.perksText = Text();
        doubler.timeToAdd = Text();
        doubler.gemCost = Text();
        doubler.timeText = Text();
        doubler.vipButtonText = Text();
        doubler.vipButtonImage = Add<Image>("VIP button");
        doubler.vipEnabled = new Sprite { name = "enabled" };
        doubler.vipDisabled = new Sprite { name = "disabled" };
        doubler.slider = Add<Slider>("Slider");
        doubler.slider.minValue = 10;
        doubler.slider.maxValue = 120;
        doubler.slider.value = 30;
        doubler.videoAdMinuteReward = 10;
        doubler.vipMinuteReward = 60;
        doubler.vipIntervalHours = 24;
        doubler.gameObject.SetActive(true);
        EngineHost.Step();
        // The listener is added after the first step, so later slider changes update the minutes
        // and gem price shown.
        doubler.slider.onValueChanged.AddListener(doubler.OnTicketAmountChanged);
        return doubler;
    }

    private static void DoublerLasts(double minutes)
    {
        // Reads the doubler's saved end time and checks that the minutes left lie between minutes
        // - 0.05 (three seconds less) and minutes, allowing for time the test itself takes.
        Assert.InRange((DateTime.Parse(GamePreferences.Instance.GetDoubleTicketsTimeStamp()) - DateTime.Now).TotalMinutes, minutes - 0.05, minutes);
    }

    [Theory]
    [InlineData(600, true)]
    [InlineData(300, false)]
    public void DoubleTicketMinutesAreBoughtWithGemsAtTheSlidersPriceAndExtendTheDoubler(int gems, bool twice)
    {
        // At 30 minutes the price is 271 gems. With 600 gems both purchases succeed, leaving 600 -
        // 2 × 271 = 58 gems and 60 minutes. With 300 gems only the first succeeds, leaving 29 gems
        // and 30 minutes, and the second opens the missing gems dialog.
        DoubleTickets doubler = Doubler(gems, false);
        Assert.Equal("+30 minutes", doubler.timeToAdd.text);
        Assert.Equal("271", doubler.gemCost.text);
        Assert.Equal("00:00:00", doubler.timeText.text);
        Assert.False(DoubleTickets.IsTicketDoublerActivated());

        doubler.OnPurchaseDoubleTicketTimeWithGems();
        doubler.OnPurchaseDoubleTicketTimeWithGems();
        EngineHost.Step(10);

        Assert.True(DoubleTickets.IsTicketDoublerActivated());
        DoublerLasts(twice ? 60 : 30);
        Assert.StartsWith(twice ? "00:59:5" : "00:29:5", doubler.timeText.text);
        Assert.Equal(twice ? 58 : 29, GamePreferences.Instance.GetGems());
        Assert.Equal(!twice, doubler.missingGems.gameObject.activeSelf);
        // Either way the remaining gems are below 271, so the cost shows red.
        Assert.Equal(VariableReferences.redTextColor, doubler.gemCost.color);

        // A slider value of 10.4 is shown as 10 minutes, at 98 gems.
        doubler.slider.value = 10.4f;
        Assert.Equal("+10 minutes", doubler.timeToAdd.text);
        Assert.Equal("98", doubler.gemCost.text);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AVipPlayerClaimsFreeMinutesOncePerIntervalOthersSeeVipDialogAndAVideoAddsItsMinutes(bool vip)
    {
        DoubleTickets doubler = Doubler(0, vip);
        Assert.Equal(vip ? "+60 minutes" : "+60 minutes / 24h", doubler.vipButtonText.text);

        // Pressing twice checks that the claim happens once: a VIP gets 60 minutes, not 120. A
        // non-VIP sees the VIP dialog with its perks instead.
        doubler.OnVipButtonPressed();
        doubler.OnVipButtonPressed();
        EngineHost.Step(10);

        Assert.Equal(!vip, doubler.vipDialog.gameObject.activeSelf);
        Assert.Equal(vip ? "" : "+60 minutes / 24h\nVIP daily chest", doubler.vipDialog.perksText.text);
        Assert.Equal(vip, DoubleTickets.IsTicketDoublerActivated());
        if (vip)
        {
            DoublerLasts(60);
            Assert.Equal(doubler.vipDisabled, doubler.vipButtonImage.sprite);
            Assert.StartsWith("+60 minutes / 23:59:5", doubler.vipButtonText.text);
            // Moving the claim stamp 24 hours back makes the free minutes available again and
            // turns the button sprite back to enabled. A new claim adds to the time left: 60 + 60
            // = 120.
            GamePreferences.Instance.SetVipDoubleTicketsTimeStamp(DateTime.Now.AddHours(-24).ToString());
            EngineHost.Step(10);
            Assert.Equal(doubler.vipEnabled, doubler.vipButtonImage.sprite);
            doubler.OnVipButtonPressed();
            DoublerLasts(120);
        }

        // The video adds its minutes to the time left. For a non-VIP it starts the doubler at the
        // 10 video minutes.
        doubler.OnVideoAdButtonPressed();
        DoublerLasts(vip ? 130.5 : 10);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheGemShopCanBeShownFromAnywhereThroughTheMainMenu(bool gemShop)
    {
        Managers();
        Transition();
        EngineHost.Step(30);
        // Both requests load the MainMenu scene. Only the gem shop request leaves a flag, which
        // the profile panel reads when it wakes, opening the shop and clearing the flag.
        if (gemShop) GameStateManager.Instance.OnShowGemShop(); else GameStateManager.Instance.OnShowMainMenu();
        EngineHost.Step(20);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        Player(0);
        ShopManager shop = Shop(false);
        MainMenuDisplay menu = Hidden<MainMenuDisplay>("Profile");
        foreach (string field in new[] { "_highscoreTextField", "_drivingExperienceTextField" }) EngineHost.Set(menu, field, Text());
        EngineHost.Set(menu, "_gemShop", shop.gameObject);
        menu.gameObject.SetActive(true);
        EngineHost.Step(20);

        Assert.Equal(gemShop, shop.gameObject.activeSelf);
        // Prices are filled only in an opened shop, so a shop left hidden keeps an empty cost
        // text.
        Assert.Equal(gemShop ? "$0.99" : "", shop.gemPacks[0].gemPack.costText.text);
        Assert.False(GameStateManager.Instance.shouldShowGemShop);
    }
}

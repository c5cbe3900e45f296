/*
 * Drives the shop, no-ads, offer, free-coin, daily-gift and purchase flows through a booted game
 * and checks coins, saved flags and open windows. Each test first boots its own game with
 * Game.Boot or OnlineKit.Start, then acts through Game.Do, which reaches objects by hierarchy path
 * and calls a method on them by name. OpenShop is the shared way in: it shows the shop and returns
 * its slots. Unpaid purchases must leave everything unchanged, and only the last test sets the
 * billing testPays flag to see which market actually pays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Deema;
using Unity.Notifications.Android;
using UnityEngine;
using Xunit;

public class StoreT2Tests
{
    static List<ShopSlot> OpenShop()
    {
        // Opening is asynchronous: the items object turns active only after the catalogue is
        // built, and the extra 0.1 s lets the slots finish filling in before they are collected in
        // hierarchy order.
        Game.Do("call Canvas/Windows/ShopWindow Show");
        Assert.True(Game.Until(() => ShopWindow.instance.itemsObjects.activeSelf));
        Game.Run(0.1f);
        return ShopWindow.instance.containerTransform.GetComponentsInChildren<ShopSlot>().ToList();
    }

    [Fact]
    public void Shop_ServerCatalogueElseDefault_BuyUnpaidGrantsNothing()
    {
        var server = new GameServer();
        // One discounted item: with inDiscount true the slot should take skuDiscount ("a_off") as
        // its sku rather than "a", and that is also the only product registered with the in-app
        // store.
        server.ShopData = "{\"shopTitle\": \"online\", \"items\": [{\"id\": 2, \"title\": \"x\", \"coins\": 700, \"freeCoins\": 0, \"price\": \"1\", \"inDiscount\": true, \"sku\": \"a\", \"skuDiscount\": \"a_off\", \"priceDiscount\": \"1\", \"recommended\": \"\"}]}";
        server.Start();
        try
        {
        Game.Boot(api: server.Url);
        var slot = Assert.Single(OpenShop());
        Assert.Equal("online", ShopWindow.instance.shopTitle.text);
        Assert.Equal(("a_off", 700), (slot.sku, slot.coins));
        // The third icon is the one the slot turns on for an item marked as discounted.
        Assert.True(slot.icons[2].activeSelf);
        Assert.Equal(new[] { "a_off" }, Bobordo_InAppStore.instance.products.Select(p => p.productId));
        int coins = GameManager.coins;
        Game.Do("call Canvas/Windows/ShopWindow/containerTransform/#[0] Buy");
        // With payment off, the store reports the purchase as not completed, and the coins and the
        // open shop both stay as they were.
        Assert.True(Game.Logged("purchase of " + slot + " not completed (unpaid)"));
        Assert.Equal(coins, GameManager.coins);
        Assert.True(ShopWindow.instance.isOpen);
        // The start's call runs only what a button or event can: not the store's callback, a setter or a static grant.
        foreach (var refused in new[] { "Canvas/Windows/ShopWindow/containerTransform/#[0] OnBought", "Managers set_noAds true", "Managers EarnCoins 1000", "Managers set_coins 99999" })
            Assert.Throws<Exception>(() => Game.Do("call " + refused));
        Assert.Equal(coins, GameManager.coins);
        Assert.False(GameManager.noAds);
        }
        finally { server.Stop(); }
        // The server is stopped but its address is reused, so the catalogue request fails and the
        // shop falls back to its built-in items with the default Farsi title.
        Game.Boot(api: server.Url);
        var slots = OpenShop();
        Assert.Equal("فروشگاه سکه".ToFarsi(), ShopWindow.instance.shopTitle.text);
        // Built-in catalogue: four slots, the last with -1 coins; slot 1 also carries the
        // discounted sku.
        Assert.Equal(new[] { 500, 1500, 4000, -1 }, slots.Select(s => s.coins));
        Assert.Equal("coins_1500_off", slots[1].sku);
    }

    [Fact]
    public void NoAdsAndOffers_UnpaidGrantNothing_GamePageShowsSeededOffer()
    {
        OnlineKit.Start(false);
        Game.Do("call Canvas OpenPage MainMenu");
        var main = Game.Find<MainMenuPage>("Canvas/Pages/MainMenu");
        // Tapping no-ads unpaid must leave the flag off and the button visible so the player can
        // try again.
        main.NoAdsClick();
        Assert.True(Game.Logged("purchase of noAds not completed (unpaid)"));
        Assert.False(GameManager.noAds);
        Assert.True(main.noAdsButton.gameObject.activeSelf);

        int coins = GameManager.coins;
        // Seed 14 selects the offer; GetOffer(14) is called again to get the same three items and
        // compare icons, which depends on the seed alone fixing the choice.
        OfferWindow.Show(14);
        var win = OfferWindow.instance;
        var offer = OfferWindow.GetOffer(14);
        Assert.True(win.isOpen);
        Assert.Equal(offer.Saz1.imgIcon, win._saz1_image.sprite);
        Assert.Equal(offer.Saz3.imgIcon, win._saz3_image.sprite);
        Game.Do("call Canvas/Windows/OfferWindow Buy");
        // The log line names one of two offer products, so either is accepted.
        Assert.True(Game.Logged("purchase of spOffer_1 not completed (unpaid)") || Game.Logged("purchase of spOffer_2 not completed (unpaid)"));
        Assert.False(offer.Saz1.IsUnlock() || offer.Saz2.IsUnlock() || offer.Saz3.IsUnlock());
        Assert.Equal(coins, GameManager.coins);
        win.Close();

        // These three tutorials are marked done first; once they are, entering the game page opens
        // the offer window with the offer for GamePage.offerSeed.
        foreach (var t in new[] { "first_Game_music", "Game_firstTouch", "Game_selectRitm" })
            TutorialManager.GetTutorial(t).SetDone(true);
        Game.Do("call Canvas GoToOffline");
        Assert.True(win.isOpen);
        Assert.Equal(OfferWindow.GetOffer(GamePage.offerSeed).Saz2.imgIcon, win._saz2_image.sprite);
    }

    [Fact]
    public void FreeCoins_VideoLinksBadgeAndTvAd()
    {
        OnlineKit.Start(false);
        // The 1.5 s run lets the online startup settle before coins are sampled.
        Game.Run(1.5f);
        int coins = GameManager.coins;
        Game.Do("call Canvas GoToOffline");
        Game.Do("call Canvas/Windows/FreeCoinWindow Show");
        Assert.True(FreeCoinWindow.instance.isOpen);
        try
        {
            // A dismissed ad must show a message and pay nothing; finally puts back Complete,
            // because later taps and tests expect ads to finish.
            DeemaSDK.playOutcome = AdOutcome.Dismissed;
            Game.Do("call Canvas/Windows/FreeCoinWindow/Video Tap");
            Assert.True(MessageWindow.instance.isOpen);
            Assert.Equal(coins, GameManager.coins);
        }
        finally { DeemaSDK.playOutcome = AdOutcome.Complete; }
        MessageWindow.instance.Close();
        Game.Do("call Canvas/Windows/FreeCoinWindow/Video Tap");
        // The first completed video pays 40 coins and saves FirstVideo; a second tap pays nothing
        // and shows a message instead.
        Assert.Equal(coins + 40, GameManager.coins);
        Assert.True(SaveSystem.GetBool("FirstVideo", false));
        Game.Do("call Canvas/Windows/FreeCoinWindow/Video Tap");
        Assert.Equal(coins + 40, GameManager.coins);
        Assert.True(MessageWindow.instance.isOpen);
        MessageWindow.instance.Close();

        // The follow pays only when the player comes back after more than 5 s away.
        Game.Do("call Canvas/Windows/FreeCoinWindow/Instagram Tap");
        // One second away is under the 5 s limit, so the link is opened and a message is shown,
        // but InstaFollow stays false.
        Game.Do("away 1");
        Game.Run(0.5f);
        Assert.True(Game.Logged("OpenURL: https://example.com/follow"));
        Assert.True(MessageWindow.instance.isOpen);
        Assert.False(SaveSystem.GetBool("InstaFollow", false));
        MessageWindow.instance.Close();
        Game.Do("call Canvas/Windows/FreeCoinWindow/Instagram Tap");
        Game.Do("away 6");
        Game.Run(0.5f);
        Assert.True(SaveSystem.GetBool("InstaFollow", false));
        // Six seconds away pays the follow: 40 from the video plus 50 here makes 90. The app link
        // that follows opens a URL but pays nothing.
        Assert.Equal(coins + 90, GameManager.coins);
        Game.Do("call Canvas/Windows/FreeCoinWindow/Link Tap");
        Assert.True(Game.Logged("OpenURL: https://example.com/app"));
        Assert.Equal(coins + 90, GameManager.coins);
        FreeCoinWindow.instance.Close();
        var badge = Game.Find<UIBadge>("Canvas/Pages/MainMenu/freeCoinBadge");
        // With the window closed, the main menu badge shows "1".
        Assert.Equal("1", badge.text.text);

        Game.Do("call Canvas/Pages/Game OnTapFreeVideo");
        // The free video on the game page pays another 40, bringing the total to 130.
        Assert.Equal(coins + 130, GameManager.coins);
        Game.Do("call Canvas/Pages/Game ShowTvAd");
        Assert.True(TvAdWindow.instance.isOpen);
        Assert.Equal("تبلیغ نمونه".ToFarsi(), TvAdWindow.instance.titleAdText.text);
        // Opening the TV ad logs a click on the native ad and closes the window.
        Game.Do("call Canvas/Windows/TvAdWindow OpenAd");
        Assert.True(Game.Logged("native ad tv-native clicked"));
        Assert.False(TvAdWindow.instance.isOpen);
    }

    [Fact]
    public void DailyGift_AfterFirstGameVisit_CollectsOncePerDay()
    {
        OnlineKit.Start(false);
        // Visiting the main menu before any game shows no gift; the window appears only on
        // returning from the game page.
        Game.Do("call Canvas OpenPage MainMenu");
        Assert.False(DailyGiftWindow.instance.isOpen);
        Game.Do("call Canvas GoToOffline");
        Game.Do("call Canvas OpenPage MainMenu");
        Assert.True(DailyGiftWindow.instance.isOpen);
        int coins = GameManager.coins;
        string title = ValueResources.instance.dailyGift_notif_title;
        // Notifications are counted by the daily-gift title before collecting, so any left from
        // earlier tests do not affect the +1 check.
        int notes = AndroidNotificationCenter.scheduled.Values.Count(n => n.notification.Title == title);
        Game.Do("call Canvas/Windows/DailyGiftWindow Collect");
        Assert.False(DailyGiftWindow.instance.isOpen);
        // The gift is one of four amounts. Collecting it also schedules one notification and saves
        // today's date, and that date keeps the window shut when the menu is reopened the same
        // day.
        Assert.Contains(GameManager.coins - coins, new[] { 20, 30, 50, 100 });
        Assert.Equal(notes + 1, AndroidNotificationCenter.scheduled.Values.Count(n => n.notification.Title == title));
        Assert.Equal(DateTime.Today, DateTime.Parse(SaveSystem.GetString("prevDailyGiftTimer", "")).Date);
        Game.Do("call Canvas OpenPage MainMenu");
        Assert.False(DailyGiftWindow.instance.isOpen);
    }

    [Fact]
    public void OfferSeed_SameSeedSameOffer_RandomStateRestored()
    {
        OnlineKit.Start(false);
        // GetOffer must put UnityEngine.Random back the way it found it: the value drawn after
        // GetOffer has to match the value drawn after the saved state is restored.
        var state = UnityEngine.Random.state;
        var a = OfferWindow.GetOffer(7);
        float next = UnityEngine.Random.value;
        UnityEngine.Random.state = state;
        Assert.Equal(next, UnityEngine.Random.value);
        var b = OfferWindow.GetOffer(7);
        Assert.Equal((a.Saz1, a.Saz2, a.Saz3), (b.Saz1, b.Saz2, b.Saz3));
        var picked = new[] { a.Saz1, a.Saz2, a.Saz3 };
        // Each offer holds three different locked items, sorted by requiredLevel, and seeds 1–10
        // must give more than one combination so that the seed really changes the pick.
        Assert.Equal(3, picked.Distinct().Count());
        Assert.All(picked, p => Assert.False(p.IsUnlock()));
        Assert.Equal(picked.OrderBy(p => p.requiredLevel), picked);
        Assert.True(Enumerable.Range(1, 10).Select(s => OfferWindow.GetOffer(s)).Select(o => o.Saz1.key + o.Saz2.key + o.Saz3.key).Distinct().Count() > 1);
    }

    [Fact]
    public void Purchases_UnpaidGrantNothing_PaidShopSlotGrantsItsCoins()
    {
        OnlineKit.Start(false);
        var share = ShareResource.instance;
        var slots = OpenShop();
        int coins = GameManager.coins;
        bool called = false;
        // With payment off, no market completes a no-ads or coin purchase and the callback never
        // fires.
        foreach (var m in new[] { ShareResource.Market.Cafebazaar, ShareResource.Market.Myket, ShareResource.Market.Iranapps })
        {
            share.market = m;
            GameManager.instance.StartPurchase("noAds", () => called = true);
            slots[0].Buy();
        }
        Assert.False(called);
        Assert.Equal(coins, GameManager.coins);
        try
        {
            // With payment on, GooglePlay still grants nothing, Myket grants slot 0's 500 coins
            // and closes the shop, and Cafebazaar's slot 3 leaves coins at -1.
            BillingStandIn.testPays = true;
            share.market = ShareResource.Market.GooglePlay;
            slots[0].Buy();
            Assert.Equal(coins, GameManager.coins);
            share.market = ShareResource.Market.Myket;
            slots[0].Buy();
            Assert.Equal(coins + 500, GameManager.coins);
            Assert.False(ShopWindow.instance.isOpen);
            share.market = ShareResource.Market.Cafebazaar;
            slots[3].Buy();
            Assert.Equal(-1, GameManager.coins);
        }
        finally { BillingStandIn.testPays = false; share.market = ShareResource.Market.Cafebazaar; }
    }
}

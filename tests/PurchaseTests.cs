/*
 * Exercises in-app purchases, VIP subscriptions and purchase restore, mostly against a local
 * ServerProcess. StandardPurchasingModule.TestPayNext marks the product whose next purchase
 * succeeds; a purchase without it stays unpaid. The helpers open the diamond store, buy an item
 * found by its icon sprite, read the user record back from the server and run a restore from the
 * settings view. The tests check credited diamonds and coins, the store layout index, what the
 * server keeps, and what survives wiping PlayerPrefs. One test runs with no server at all, and one
 * drives the layout and day rules directly without starting the game.
 */
using System;
using System.Linq;
using CNBData;
using FennoTro;
using GiftClient;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class PurchaseTests : GameTest
{
    static CNBDataMananger Data => CNBDataMananger.Instance;

    /// <summary>
    /// Invokes the AddDiamond button's onClick directly rather than going through Click, waits up
    /// to three seconds of frames for the store, then steps one more frame before returning it.
    /// </summary>
    static CNBDiamondStoreView OpenStore()
    {
        Btn(View<CNBDiamondView>(), "AddDiamond").onClick.Invoke();
        Assert.True(RunUntil(() => View<CNBDiamondStoreView>() != null, 3));
        Engine.Step();
        return View<CNBDiamondStoreView>();
    }

    /// <summary>
    /// TestPayNext is primed only when paid is true. The item is picked by an Icon image whose
    /// sprite name equals the sku, so First throws if no item shows that sprite.
    /// </summary>
    static void Buy(CNBDiamondStoreView store, string sku, bool paid)
    {
        if (paid) StandardPurchasingModule.TestPayNext(sku);
        var item = store.GetComponentsInChildren<CNBDiamondStoreItem>().First(i => i.GetComponentsInChildren<Image>().Any(im => im.name == "Icon" && im.sprite.name == sku));
        Btn(item, "BuyBtn").onClick.Invoke();
        Engine.Run(10);
    }

    /// <summary>
    /// Runs frames until either callback fires, at most five seconds, and returns null on an error
    /// or a timeout; callers use ?. so a null simply reads as not yet synced.
    /// </summary>
    static GetUserDataAPIOutput ServerData()
    {
        GetUserDataAPIOutput got = null;
        bool answered = false;
        Client.GetUserData(d => { got = d; answered = true; }, e => answered = true, true);
        RunUntil(() => answered, 5);
        return got;
    }

    [Fact]
    public void PaidPacksCreditTheirDiamondsAndCoinsAndMoveTheStoreLayoutOn()
    {
        using (new ServerProcess())
        {
            StartGame();
            var store = OpenStore();
            // The store starts with two scrolls. The 4.99 pack must credit 330 + 30 diamonds and
            // move the layout index to 2; the 19.99 coin pack must credit 50000 + 6000 coins and
            // move it to 3. The server must then report index 3.
            Assert.Equal(2, store.GetComponentsInChildren<CNBIAPItemScroll>().Length);
            int diamonds = Data.Diamond, coins = Data.Coin;
            Buy(store, "cnb_more_diamonds_4.99", true);
            Assert.Equal(diamonds + 330 + 30, Data.Diamond);
            Assert.Equal(2, CNBIapStoreManager.Instance.StoreUIParamIndex);
            Buy(store, "cnb_more_coins_19.99", true);
            Assert.Equal(coins + 50000 + 6000, Data.Coin);
            Assert.Equal(3, CNBIapStoreManager.Instance.StoreUIParamIndex);
            Assert.True(RunUntil(() => ServerData()?.store_ui_param_index == 3, 5));
        }
        AssertNoExceptions();
    }

    [Fact]
    public void UnpaidPurchasesCreditNothing()
    {
        // Nothing is primed with TestPayNext, so subscribe, remove-ads and the 0.99 pack must
        // leave the subscription, no-ads, diamonds, layout index and server VIP flag unchanged,
        // and the subscribe view stays open.
        using (new ServerProcess())
        {
            StartGame();
            var vip = View<CNBSubscribeVIPView>();
            Btn(vip, "SubscribeBtn").onClick.Invoke();
            Engine.Run(30);
            Assert.False(CNBSubscribeVIPManager.Instance.IsSubscribing);
            Assert.NotNull(View<CNBSubscribeVIPView>());
            Btn(View<CNBMainTopContainer>(), "NoAdBtn").onClick.Invoke();
            Assert.False(Data.isNoAds);
            int diamonds = Data.Diamond;
            Buy(OpenStore(), "cnb_more_diamonds_0.99", false);
            Assert.Equal(diamonds, Data.Diamond);
            Assert.Equal(0, CNBIapStoreManager.Instance.StoreUIParamIndex);
            Assert.Equal(0, GiftUserInfoCache.Instance.CurrentUser.vip_user);
        }
        AssertNoExceptions();
    }

    /// <summary>
    /// Joins every text of the loading view with single spaces, so a title and its message compare
    /// as one string.
    /// </summary>
    static string Restore()
    {
        Btn(View<CNBMainTopContainer>(), "SettingBtn").onClick.Invoke();
        Engine.Run(2);
        Btn(View<CNBSettingView>(), "Restore").onClick.Invoke();
        Assert.True(RunUntil(() => !string.IsNullOrEmpty(TextOf("contentText")), 5));
        return string.Join(" ", View<CNBInternetLoadingView>().GetComponentsInChildren<Text>().Select(t => t.text));
    }

    [Fact]
    public void PaidNoAdsHidesTheButtonIsKeptOnTheServerAndRestoredAfterAReinstall()
    {
        using (new ServerProcess())
        {
            StartGame();
            // The restore reports nothing before any purchase. After a paid no-ads purchase the
            // flag must reach the server; wiping PlayerPrefs then loses it locally, and a restore
            // brings it back.
            Assert.Equal("NOTICE! No purchase restored.", Restore());
            var noAd = Btn(View<CNBMainTopContainer>(), "NoAdBtn");
            StandardPurchasingModule.TestPayNext("cnb_no_ads_2.99");
            noAd.onClick.Invoke();
            Assert.True(Data.isNoAds);
            Assert.False(noAd.gameObject.activeSelf);
            Assert.True(RunUntil(() => ServerData()?.is_Purchase_NoAds == true, 5));
            // DeleteAll followed by Save empties the prefs on disk as well, so Restart reads
            // nothing back, as after a reinstall.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            Restart();
            StartGame();
            Assert.False(Data.isNoAds);
            Assert.Equal("CONGRATULATION! Your purchases are restored.", Restore());
            Assert.True(Data.isNoAds);
        }
        AssertNoExceptions();
    }

    [Fact]
    public void WithoutTheServerRemoveAdsSaysThereIsNoConnectionAndRestoreFails()
    {
        // With no ServerProcess, remove-ads shows the no-connection dialog. That dialog must be
        // dismissed before the restore, which then reports failure.
        StartGame();
        Btn(View<CNBMainTopContainer>(), "NoAdBtn").onClick.Invoke();
        Assert.True(RunUntil(() => TextOf("contentText") == "No internet connection.", 3));
        Btn(View<CNBInternetLoadingView>(), "okBtn").onClick.Invoke();
        Assert.True(RunUntil(() => View<CNBInternetLoadingView>() == null, 3));
        Assert.Equal("OOPS! Restore failed.", Restore());
        Assert.False(Data.isNoAds);
        AssertNoExceptions();
    }

    [Fact]
    public void AClickOnTheVipTermsOpensThePageOfTheLinkUnderItAndNothingBesideTheLinks()
    {
        using (new ServerProcess())
        {
            StartGame();
            int opened = Application.OpenedURLs.Count;
            // Each phrase of the terms text is clicked in turn. Only the first two must open a
            // page, so exactly two URLs follow the count taken before the clicks.
            foreach (var words in new[] { "Privacy Policy", "Terms of Use", "Subscription" }) Program.Run("click TermsDescription " + words);
            Assert.Equal(new[] { "http://policies.example/private-policy/", "http://terms.example/terms-of-service-2/" }, Application.OpenedURLs.Skip(opened));
            AssertNoExceptions();
        }
    }

    [Fact]
    public void APaidPlanEquipsTheVipCannonAndTheRewardViewCreditsItsCoinsAndDiamonds()
    {
        using (new ServerProcess())
        {
            StartGame();
            // With the weekly discount plan paid, IsSubscribing and cannon skin 200 must hold
            // right after the click, before any frame runs.
            StandardPurchasingModule.TestPayNext("cnb_subscribe_for_week_discount");
            Btn(View<CNBSubscribeVIPView>(), "SubscribeBtn").onClick.Invoke();
            Assert.True(CNBSubscribeVIPManager.Instance.IsSubscribing);
            Assert.Equal(200, Data.CurrentCannonSkinID);
            Assert.True(RunUntil(() => !string.IsNullOrEmpty(TextOf("RewardCount")), 3));
            Assert.True(RunUntil(() => GiftUserInfoCache.Instance.CurrentUser.vip_user == 1, 5));
            // The reward view shows "+ " and the formatted coin reward; claiming it adds that
            // reward to Coin and VipRewardDiamondCount to Diamond.
            int coins = Data.Coin, diamonds = Data.Diamond, reward = CNBSubscribeVIPManager.Instance.GetVipRewardCoinCount();
            Assert.Equal("+ " + Data.NumberFormat(reward, false), TextOf("RewardCount"));
            Btn(View<CNBVIPRewardView>(), "GetRewardBtn").onClick.Invoke();
            Assert.True(RunUntil(() => View<CNBVIPRewardView>() == null, 3));
            Assert.Equal(coins + reward, Data.Coin);
            Assert.Equal(diamonds + CNBSubscribeVIPManager.Instance.VipRewardDiamondCount, Data.Diamond);
        }
        AssertNoExceptions();
    }

    [Fact]
    public void TheVipWidgetWaitsForASecondVisitWithTheGiftClaimedAndGoesOnceSubscribed()
    {
        using (new ServerProcess())
        {
            StartGame();
            Assert.Null(View<CNBVIPWidget>());
            // Saving the daily reward's last time as now makes the next start a later visit with
            // the gift already claimed. Only then should the VIP widget show, without the
            // subscribe view opening by itself.
            CNBPrefsHelper.Instance.SaveValue("UNITY_CNB_DAILY_REWARD_LAST_DATE_TIME", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
            CNBPrefsHelper.Instance.SaveToDisk();
            Restart();
            StartGame();
            Assert.Null(View<CNBSubscribeVIPView>());
            Btn(View<CNBVIPWidget>(), "EnterBtn").onClick.Invoke();
            Engine.Run(2);
            Assert.Equal("$5.99", TextOf("DiscountMonthPrice"));
            StandardPurchasingModule.TestPayNext("cnb_subscribe_for_month_discount");
            // Buying the monthly discount from the view the widget opened must remove the widget
            // within two frames.
            Btn(View<CNBSubscribeVIPView>(), "MonthSubscribeBtn").onClick.Invoke();
            Engine.Run(2);
            Assert.Null(View<CNBVIPWidget>());
            Assert.True(CNBSubscribeVIPManager.Instance.IsSubscribing);
        }
        AssertNoExceptions();
    }

    [Fact]
    public void TheStoreLayoutMovesOnByThePriceBandOnceAndStopsAtTheLast()
    {
        // Runs without StartGame and calls the manager directly. Each row is (start index, price,
        // expected index). The rows fit a rule where 9.99, 19.99 and 49.99 take the index to 2, 3
        // and 4, and 99.99 leaves 4 unchanged.
        var m = CNBIapStoreManager.Instance;
        foreach (var (from, price, to) in new[] { (0, 9.99, 2), (1, 19.99, 3), (0, 49.99, 4), (2, 9.99, 2), (2, 19.99, 3), (3, 49.99, 4), (4, 99.99, 4) })
        {
            m.StoreUIParamIndex = from;
            m.SetNextStoreUIParam(price);
            Assert.Equal(to, m.StoreUIParamIndex);
        }
        // With the index at 0 and GameDay 4, reading the diamond order must put the best_BEST tag
        // third and also set the index to 1.
        m.StoreUIParamIndex = 0;
        Data.GameDay = 4;
        Assert.Equal("best_BEST", m.GetStoreItemOrder(CNBIapStoreManager.StoreType.Diamond)[2].tag);
        Assert.Equal(1, m.StoreUIParamIndex);
    }

    [Fact]
    public void TheVipDayTurnsOverAtEightLocalTime()
    {
        using (new ServerProcess())
        {
            StartGame();
            var m = CNBSubscribeVIPManager.Instance;
            // The first call sets a 07:00 reference. Each row zeroes the revival count, moves the
            // clock, and expects the default count back only when an 08:00 turn falls between the
            // previous time and the new one. So 07:00 to 09:00 turns, 09:00 to 07:00 the next day
            // does not, 07:00 to 08:00 turns, and 08:00 to 06:00 two days later turns.
            m.SetCurrentTime(TimeUtils.ConvertDateTimeToUTC(new DateTime(2030, 3, 10, 7, 0, 0)) * 1000);
            foreach (var (day, hour, turns) in new[] { (10, 9, true), (11, 7, false), (11, 8, true), (13, 6, true) })
            {
                m.vipDailyRevivalTimes = 0;
                m.SetCurrentTime(TimeUtils.ConvertDateTimeToUTC(new DateTime(2030, 3, day, hour, 0, 0)) * 1000);
                Assert.Equal(turns ? m.VipDailyRevivalDefaultTimes : 0, m.vipDailyRevivalTimes);
            }
        }
        AssertNoExceptions();
    }
}

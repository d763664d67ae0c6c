/*
 * Checks the upgrade row, the free upgrade offered by video, the skin and cannon stores and the
 * background milestones by pressing their buttons. Setup writes saved values in its callback,
 * saves them and restarts, so StartGame then boots with that state. Press runs frames after each
 * click, and private fields are read by reflection where the UI shows no value. Quitting,
 * restarting and starting again checks what is kept.
 */
using System;
using System.Linq;
using System.Reflection;
using BelmeRix;
using CNBData;
using FennoTro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GT = CNBData.CNBUpgradeManager.GameUpgradeType;

public class StoreTests : GameTest
{
    static CNBDataMananger Data => CNBDataMananger.Instance;
    static BelmeRixData Bd => MonoSingleton<BelmeRixData>.Instance;
    static CNBSkinManager Skins => CNBSkinManager.Instance;
    /// <summary>
    /// Searches inactive objects too and returns the first name match in hierarchy order; with no
    /// match, First throws InvalidOperationException.
    /// </summary>
    static Transform Find(Component under, string name) => under.GetComponentsInChildren<Transform>(true).First(t => t.name == name);
    /// <summary>
    /// Hides the base Btn, so calls in this class resolve names through the Find above.
    /// </summary>
    new static Button Btn(Component under, string name) => Find(under, name).GetComponent<Button>();
    static string Txt(Component under, string name) => Find(under, name).GetComponent<Text>().text;
    /// <summary>
    /// onClick.Invoke ignores Button.interactable, so locked buttons still fire and tests check
    /// interactable separately; 40 frames run by default before the test looks.
    /// </summary>
    static void Press(Button b, int frames = 40) { b.onClick.Invoke(); Engine.Run(frames); }
    /// <summary>
    /// Reads a non-public instance field declared on the object's runtime type; a renamed field
    /// makes GetField return null and this throws NullReferenceException.
    /// </summary>
    static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    static CNBMainBottomUpgradeItem[] Items() => View<CNBMainBottomContainer>().GetComponentsInChildren<CNBMainBottomUpgradeItem>();
    static bool CoinPage(CNBDiamondStoreView s) => (bool)Field(s, "ShouldMoveToCoinView");

    /// <summary>
    /// GameGuideTimes is set before the callback so a test may override it, and the save comes
    /// before Restart so the restarted game has these values.
    /// </summary>
    static void Setup(Action set) { Bd.GameGuideTimes = 1; set(); CNBPrefsHelper.Instance.SaveToDisk(); Restart(); }

    static CNBStoreView OpenSkinStore(string tab)
    {
        Press(Btn(View<CNBHomeView>(), "GameBGBtn"));
        Tab(View<CNBStoreView>(), tab);
        return View<CNBStoreView>();
    }
    /// <summary>
    /// Setting isOn to true raises onValueChanged when the toggle was off; five frames follow.
    /// </summary>
    static void Tab(Component store, string tab) { Find(store, tab).GetComponent<Toggle>().isOn = true; Engine.Run(5); }
    /// <summary>
    /// Presses the StoreIcon button of the i-th item under Content, counting from 0.
    /// </summary>
    static void Pick(Component store, int i) => Press(Btn(Find(store, "Content").GetChild(i), "StoreIcon"));
    static void CloseDiamondStore() { CNBWindow.CNBTopWindow.Instance.CloseView("StoreView/CNBDiamondStoreView"); Engine.Run(5); }

    [Fact]
    public void AnUpgradeRaisesItsLevelAndPriceUnlocksTheNextItemAndTheRoundUsesIt()
    {
        Setup(() => Data.Coin = 100);
        StartGame();
        var items = Items();
        Assert.False(Btn(items[1], "UpgradeBg").interactable);
        Press(Btn(items[0], "UpgradeBg"));
        Assert.Equal(2, Bd.CurSpeedLevel);
        // 100 − 80 = 20 is the price from level 1 to 2. CoinCost then shows the next price, 22,
        // and the speed reads 5.4 BPS, the value the round uses below.
        Assert.Equal(80, Data.Coin);
        Assert.Equal("22", Txt(items[0], "CoinCost"));
        Assert.Equal("5.4 BPS", Txt(items[0], "CurPropertyValue"));
        Assert.True(Btn(items[1], "UpgradeBg").interactable);
        Assert.False(Btn(items[2], "UpgradeBg").interactable);
        Press(Btn(items[1], "UpgradeBg"));
        Assert.Equal("110 %", Txt(items[1], "CurPropertyValue"));
        Assert.True(Btn(items[2], "UpgradeBg").interactable);
        View<CNBHomeView>().EnterGame();
        Engine.Run(60);
        // The round reads the upgraded values: _curFireSpeed 5.4, and fire power 1.1, the 110 %
        // shown on the second item.
        Assert.Equal(5.4f, (float)Field(CNBBulletLauncher.Instance, "_curFireSpeed"), 3);
        Assert.Equal(1.1f, Bd.GetGamingCurFirePower(), 3);
        AssertNoExceptions();
    }

    [Fact]
    public void AnUpgradeTheCoinsDoNotCoverOpensTheStoreOnItsCoinPage()
    {
        Setup(() => Data.Coin = 19);
        StartGame();
        // 19 coins fall 1 short of the 20 price, so the store opens on its coin page and nothing
        // else changes.
        Press(Btn(Items()[0], "UpgradeBg"));
        Assert.True(CoinPage(View<CNBDiamondStoreView>()));
        Assert.Equal(1, Bd.CurSpeedLevel);
        Assert.Equal(19, Data.Coin);
        AssertNoExceptions();
    }

    [Fact]
    public void TheFreeUpgradeByVideoFollowsItsRemoteGateDailyCapIntervalAndCoinStreak()
    {
        // With level 3, one game played today and a running server, the speed item shows its video
        // offer; the 106 coins feed the paid upgrades later.
        Setup(() => { Bd.GameLevel = 3; Data.CurDayPlayGames = 1; Data.Coin = 106; });
        using (new ServerProcess())
        {
            StartGame();
            var speed = Items()[0];
            Assert.True(Find(speed, "VideoView").gameObject.activeSelf);
            Press(Btn(speed, "UpgradeBg"), 60);
            Assert.Equal(2, Bd.CurSpeedLevel);
            // The video upgrade is free: level 2 with coins still at 106, counted under nature.
            Assert.Equal(106, Data.Coin);
            Assert.Equal(1, Data.GetCurDayFreeUpgradeTimes("nature"));
            Assert.False(Find(speed, "VideoView").gameObject.activeSelf);

            // four paid upgrades in a row that leave too few coins bring a second free offer
            for (int i = 0; i < 4; i++) Press(Btn(speed, "UpgradeBg"), 5);
            Assert.Equal(0, Data.Coin);
            Engine.Run(90);
            Assert.True(Find(speed, "VideoView").gameObject.activeSelf);
            Press(Btn(speed, "UpgradeBg"), 60);
            // Level 2 plus four paid levels plus this free one gives 7, counted under the
            // coin-streak reason.
            Assert.Equal(7, Bd.CurSpeedLevel);
            Assert.Equal(1, Data.GetCurDayFreeUpgradeTimes("after_upgrade_use_coins_several_times"));

            var m = CNBUpgradeManager.Instance;
            // Right after an offer, none comes. Clearing nature's last time to 0 brings
            // fire_power, and a daily count of 5 or level 2 each blocks it again.
            Assert.Equal(GT.none, m.GetVideoGameUpgradeType());
            Data.SetFreeUpgradeAppearLastTime("nature", 0);
            Assert.Equal(GT.fire_power, m.GetVideoGameUpgradeType());
            Data.SetCurDayFreeUpgradeTimes("nature", 5);
            Assert.Equal(GT.none, m.GetVideoGameUpgradeType());
            Data.SetCurDayFreeUpgradeTimes("nature", 0);
            Bd.GameLevel = 2;
            Assert.Equal(GT.none, m.GetVideoGameUpgradeType());
            // fire speed, the only candidate at speed level 1, was offered last: no offer, no throw
            Bd.GameLevel = 3;
            Bd.CurSpeedLevel = 1;
            Assert.Equal(GT.none, m.GetVideoGameUpgradeType());
        }
        AssertNoExceptions();
    }

    [Fact]
    public void TheSkinStoreSellsBulletsAndCannonsEquipsMapsAndCannonsAndAllIsKeptAfterARestart()
    {
        Setup(() => { Data.Coin = 100; Data.Diamond = 50; Data.UnlockedSkin = "[101,301,302,201,102]"; });
        StartGame();
        var store = OpenSkinStore("BulletBtn");
        Assert.Equal("Choose Bullet", Txt(store, "TitleText"));
        // Item 2 is bullet 303. Its 100 price takes all the coins and doubles to 200 for the next
        // bullet.
        Pick(store, 2);
        Assert.Equal("100", Txt(store, "coinNum"));
        Press(Btn(store, "ComfirBtn"));
        Assert.Equal(0, Data.Coin);
        Assert.Equal(200, Data.CurrentBulletPrice);
        Assert.Equal("OK", Txt(store, "HasBought"));
        Assert.Equal("cnb_bullet_white303", Find(Find(store, "Content").GetChild(2), "StoreIcon").GetComponent<Image>().sprite.name);

        Tab(store, "CannonBtn");
        Pick(store, 2);
        // The first ComfirBtn buys cannon 202 for all 50 diamonds; the second equips it and closes
        // the store.
        Press(Btn(store, "ComfirBtn"));
        Assert.Equal(0, Data.Diamond);
        Press(Btn(store, "ComfirBtn"), 120);
        Assert.Null(View<CNBStoreView>());
        Assert.NotNull(GameObject.Find("CNBGunCarriageModel202"));

        store = OpenSkinStore("SkinBtn");
        Pick(store, 1);
        // Map 102 is already in the unlocked list, so MapComfirBtn equips it directly.
        Press(Btn(store, "MapComfirBtn"), 120);
        Assert.Equal(102, Data.CurrentMapSkinID);
        Assert.NotNull(GameObject.Find("BelmeRixBg102(Clone)"));

        Engine.Quit();
        Restart();
        StartGame();
        Assert.NotNull(GameObject.Find("BelmeRixBg102(Clone)"));
        Assert.NotNull(GameObject.Find("CNBGunCarriageModel202"));
        Assert.Contains(303, Skins.UnlockedSkinIdList);
        AssertNoExceptions();
    }

    [Fact]
    public void BulletPricesDoubleUpTo10000AndAShortfallOpensTheStoreOnTheMissingCurrency()
    {
        // Prices run 3200, then 6400, then 12800 capped at 10000, and stay there. 3200 + 6400 +
        // 10000 = 19600 spends every coin, so item 5 finds none left.
        Setup(() => { Data.Coin = 19600; Data.CurrentBulletPrice = 3200; });
        StartGame();
        var store = OpenSkinStore("BulletBtn");
        foreach (var (item, next) in new[] { (2, 6400), (3, 10000), (4, 10000) })
        {
            Pick(store, item);
            Press(Btn(store, "ComfirBtn"));
            Assert.Equal(next, Data.CurrentBulletPrice);
        }
        Assert.Equal(0, Data.Coin);
        Pick(store, 5);
        Press(Btn(store, "ComfirBtn"));
        Assert.True(CoinPage(View<CNBDiamondStoreView>()));
        Assert.DoesNotContain(306, Skins.UnlockedSkinIdList);
        CloseDiamondStore();

        // With 0 diamonds, the cannon at item 3 opens the diamond store but not on its coin page,
        // and 203 stays locked.
        Tab(store, "CannonBtn");
        Pick(store, 3);
        Press(Btn(store, "ComfirBtn"));
        Assert.False(CoinPage(View<CNBDiamondStoreView>()));
        Assert.DoesNotContain(203, Skins.UnlockedSkinIdList);
        AssertNoExceptions();
    }

    [Fact]
    public void TheTipShowsUnlockProgressAndTheVipCannonOpensTheVipOffer()
    {
        Setup(() => Data.Diamond = 500);
        StartGame();
        var store = OpenSkinStore("SkinBtn");
        Pick(store, 7);
        Press(Btn(store, "TipBtn"));
        var tip = View<CNBUnlockTipView>();
        // Item 7's background asks for three cannons, and one is owned at the start.
        Assert.Equal("Own 3 cannons", Txt(tip, "Tip"));
        Assert.Equal("1/3", Txt(tip, "Num"));
        Press(Btn(tip, "OkBtn"));

        Tab(store, "CannonBtn");
        Pick(store, 0);
        Assert.Equal("SUPER", Txt(store, "HasBought"));
        // The SUPER cannon opens the VIP offer instead of charging diamonds, so 500 diamonds
        // remain and 200 stays locked.
        Press(Btn(store, "ComfirBtn"));
        Assert.NotNull(View<CNBSubscribeVIPView>());
        Assert.Equal(500, Data.Diamond);
        Assert.DoesNotContain(200, Skins.UnlockedSkinIdList);
        AssertNoExceptions();
    }

    [Fact]
    public void TheCannonStoreLetsTheCannonBeTriedBoughtWithDiamondsAndSelected()
    {
        Setup(() => Data.Diamond = 60);
        StartGame();
        Press(Btn(View<CNBHomeView>(), "CNBCannonStoreEntry"));
        var store = View<CNBCannonStoreView>();
        Assert.Null(View<CNBHomeView>());
        Press(Btn(store, "RightBtn"));
        Assert.Equal("50", Txt(store, "Price"));
        Assert.Equal("Fire Speed + 5 BPS", Txt(store, "Des1"));

        Program.Run("press TryArea");
        Engine.Run(30);
        Assert.NotEmpty(Find(store, "BulletLaunch").GetComponentsInChildren<CNBBullet>());
        Assert.False(Find(store, "TipToTry").gameObject.activeSelf);
        Program.Run("drag 810 300");
        Engine.Run(30);
        Assert.True(Find(store, "ShowCannon").localPosition.x > 200);
        Program.Run("release");
        Assert.True(Find(store, "TipToTry").gameObject.activeSelf);

        Press(Btn(store, "BuyBtn"));
        // 60 − 50 leaves 10 diamonds, too few for the next cannon, so its BuyBtn opens the diamond
        // store.
        Assert.Equal(10, Data.Diamond);
        Assert.Equal("OK", Txt(store, "UnlockText"));
        Press(Btn(store, "RightBtn"));
        Press(Btn(store, "BuyBtn"));
        Assert.NotNull(View<CNBDiamondStoreView>());
        Assert.DoesNotContain(203, Skins.UnlockedSkinIdList);
        CloseDiamondStore();

        Press(Btn(store, "LeftBtn"));
        // On an owned cannon, BuyBtn selects it; 150 frames cover the return to the home view with
        // 202 equipped.
        Press(Btn(store, "BuyBtn"), 150);
        Assert.Equal(202, Data.CurrentCannonSkinID);
        Assert.NotNull(View<CNBHomeView>());
        Assert.NotNull(GameObject.Find("CNBGunCarriageModel202"));
        Assert.Equal("cnb_cannon_icon_202", Find(View<CNBHomeView>(), "CannonIcon").GetComponent<Image>().sprite.name);
        AssertNoExceptions();
    }

    [Fact]
    public void EachMilestoneReadiesItsBackgroundOnceItsNumberIsReached()
    {
        // Counters start one short of their milestones and the managers are initialised in place,
        // so none is ready. The changes below then meet six milestones, and cannon 203, not 202
        // alone, meets the seventh, for 108.
        Setup(() => { Data.PlayGames = 9; Bd.BestScore = 499; Bd.CurSpeedLevel = 11; Data.BlastBalls = 999; Bd.GameLevel = 19; });
        CNBUpgradeManager.Instance.Init();
        Skins.Init();
        Assert.Empty(Skins.ReadyUnlockSkinDic);
        Data.PlayGames++;
        Bd.BestScore++;
        Bd.UpgradeFunction(GT.fire_speed);
        Data.BlastBalls++;
        Data.GameDay = 3;
        Bd.GameLevel++;
        Skins.AddUnlockedSkinName(202);
        Assert.DoesNotContain(108, Skins.ReadyUnlockSkinDic.Keys);
        Skins.AddUnlockedSkinName(203);
        Assert.Equal(new[] { 102, 103, 104, 105, 106, 107, 108 }, Skins.ReadyUnlockSkinDic.Keys.OrderBy(k => k));
    }

    [Fact]
    public void AMilestoneMetQueuesOneUnlockPopupPerBackgroundThatGrantsItAndEquipsItOnOk()
    {
        // Two milestones met at start queue two popups, 102 first; each background is granted when
        // its popup shows, before any button is pressed.
        Setup(() => { Data.PlayGames = 10; Bd.BestScore = 500; });
        StartGame();
        var popup = View<CNBUnlockMapView>();
        Assert.Equal("Play 10 games", Txt(popup, "Tip"));
        Assert.Equal("10/10", Txt(popup, "Num"));
        Assert.Contains(102, Skins.UnlockedSkinIdList);
        Press(Btn(popup, "OkBtn"), 60);
        Assert.Equal(102, Data.CurrentMapSkinID);
        Assert.NotNull(GameObject.Find("BelmeRixBg102(Clone)"));

        popup = View<CNBUnlockMapView>();
        Assert.Equal("Score 500 points in one game", Txt(popup, "Tip"));
        // BackBtn keeps 102 equipped, yet 103 stays granted and no popup returns after a restart.
        Press(Btn(popup, "BackBtn"), 60);
        Assert.Equal(102, Data.CurrentMapSkinID);

        Engine.Quit();
        Restart();
        StartGame();
        Assert.Null(View<CNBUnlockMapView>());
        Assert.Contains(103, Skins.UnlockedSkinIdList);
        AssertNoExceptions();
    }
}

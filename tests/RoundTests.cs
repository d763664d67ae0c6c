using System.Collections.Generic;
using System.Linq;
using BelmeRix;
using CNBData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class RoundTests : GameTest
{
    static BelmeRixController Round => BelmeRixController.Instance;
    static float GunX => CNBGunCarriage.Instance.transform.localPosition.x;
    static List<CNBBrick> Bricks => CNBBrickLauncher.Instance.GetComponentsInChildren<CNBBrick>().ToList();
    static bool Shown(string view) => Find(view + "(Clone)") != null;

    /// <summary>A player past the swipe guide, at the given level and diamonds, swipes the home screen's start area.</summary>
    static void StartRound(int level = 1, int diamonds = 0)
    {
        StartPlayer(level, diamonds);
        var enter = Engine.RootObjects.SelectMany(r => r.GetComponentsInChildren<Button>()).First(b => b.name == "EnterGame");
        enter.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.True(RunUntil(() => Bricks.Count > 0, 3));
    }

    /// <summary>The host's `drag`: the finger (held down) to where the cannon should go, in screen pixels.</summary>
    static void DragTo(float localX) => global::Touch.Move(new Vector2(localX + 540, 300));

    /// <summary>A scripted player: keeps the cannon clear of low bricks, under the nearest high one, or on a dropped coin.</summary>
    static void Dodge()
    {
        var bricks = Bricks;
        // a brick is in the way where its bottom is, or in a fifth of a second will be, near the cannon's top (-530)
        var all = bricks.Select(b =>
        {
            var body = b.GetComponent<Rigidbody2D>();
            float r = ((RectTransform)b.transform).sizeDelta.x / 2, y = b.transform.localPosition.y - r;
            return new Vector3(b.transform.localPosition.x, Mathf.Min(y, y + body.velocity.y * 30 * 0.2f - body.gravityScale * 9.81f * 30 * 0.02f), r);
        }).ToList();
        var spots = all.Where(p => p.y < -330).ToList();
        float Clear(float x) => spots.Select(p => Mathf.Abs(x - p.x) - p.z - 90).DefaultIfEmpty(999).Min();
        var high = bricks.Where((b, i) => all[i].y >= -330).OrderBy(b => b.transform.localPosition.y).FirstOrDefault();
        var coin = BelmeRixCoinCollectionLauncher.Instance.GetComponentsInChildren<BelmeRixCoinCollection>().FirstOrDefault(c => c.gameObject.layer == BelmeRixController.CNBCollectionLayer);
        float aim = high != null ? high.transform.localPosition.x : coin != null ? coin.transform.localPosition.x : GunX;
        float gx = GunX;
        var reachable = Enumerable.Range(-48, 97).Select(i => i * 10f)
            .Where(x => Enumerable.Range(0, 21).All(k => Clear(Mathf.Lerp(gx, x, k / 20f)) > Mathf.Min(10, Clear(gx) - 1))).DefaultIfEmpty(gx).ToList();
        DragTo(reachable.Where(x => Clear(x) > 60).DefaultIfEmpty(reachable.OrderByDescending(Clear).First()).OrderBy(x => Mathf.Abs(x - aim)).First());
    }

    /// <summary>Holds the given brick still over the cannon and parks the others high up, out of the bullets' way.</summary>
    static void Hold(CNBBrick target)
    {
        var bricks = Bricks;
        for (int i = 0; i < bricks.Count; i++)
        {
            bricks[i].GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            bricks[i].transform.localPosition = bricks[i] == target ? new Vector3(GunX, 0) : new Vector3(i % 2 == 0 ? -420 : 420, 600);
        }
    }

    static bool Step(System.Action player, System.Func<bool> until, float seconds)
    {
        for (int i = 0; i < seconds * 60; i++)
        {
            if (until()) return true;
            player();
            Engine.Step();
        }
        return until();
    }

    [Fact]
    public void ARoundScoresHitsCollectsCoinsIntoTheHeaderAndEndsWhenABrickReachesTheCannon()
    {
        StartRound();
        Assert.Equal(BelmeRixStatus.Gaming, Round.CurGameStatus);
        global::Touch.Down(new Vector2(540, 300));
        Assert.True(Step(Dodge, () => Round.CurScore >= 3 && Round.CurCoin > 0 || Round.CurGameStatus != BelmeRixStatus.Gaming, 120));
        Assert.Equal(BelmeRixStatus.Gaming, Round.CurGameStatus);
        Assert.Equal(((int)Round.CurScore).ToString(), TextOf("Score"));
        Assert.Equal(Round.CurCoin, CNBDataMananger.Instance.Coin);
        Assert.Equal(Round.CurCoin.ToString(), TextOf("CNBCoinView"));

        // the player stops dodging and stays under the lowest brick: without diamonds or a video the round is over
        Assert.True(Step(() => DragTo(Bricks.OrderBy(b => b.transform.localPosition.y).First().transform.localPosition.x),
            () => Round.CurGameStatus != BelmeRixStatus.Gaming, 60));
        Assert.Equal(BelmeRixStatus.GameOver, Round.CurGameStatus);
        Assert.True(RunUntil(() => Shown("BelmeRixOverResultView"), 3));
        Assert.False(Shown("CNBContinueView"));
        AssertNoExceptions();
    }

    [Fact]
    public void TheScreenShowsWhereTheCannonAndEachBrickStandInThePixelsThatTouchTakes()
    {
        StartRound();
        Program.Run("touch 540 300");
        Engine.Run(18);
        Program.Run("drag 300 300");
        Engine.Run(30);
        var screen = Program.Screen();
        Assert.Matches(@"\n +Collider @300,\d+\n", screen);
        // a brick's canvas pixels stand on the screen's, the round's middle at 540,960
        foreach (var b in Bricks)
            Assert.Contains($"CNBBrick(Clone) @{Mathf.RoundToInt(b.transform.localPosition.x) + 540},{Mathf.RoundToInt(b.transform.localPosition.y) + 960} r{Mathf.RoundToInt(((RectTransform)b.transform).sizeDelta.x / 2)}\n", screen);
        AssertNoExceptions();
    }

    [Fact]
    public void HitsLowerTheNumberABrickAtZeroSplitsInHalvesTheSmallestDropCoinsAndTheLastOneLevelsUp()
    {
        StartRound(level: 3);
        var first = Bricks.Single();
        var info = first.CurBrickInfo;
        Assert.Equal(1, first.LeftSplitCount);
        Assert.Equal("3", first.GetComponentInChildren<Text>().text);
        global::Touch.Down(new Vector2(540, 300));
        Assert.True(Step(() => Hold(first), () => Round.CurScore >= 1, 3));
        Assert.Equal("2", first.GetComponentInChildren<Text>().text);

        // at 0 it splits: two bricks one size smaller, each with half the number; progress counts only the smallest
        Assert.True(Step(() => Hold(first), () => first.CurBrickInfo != info || !first.gameObject.activeSelf, 5));
        global::Touch.Up();
        Assert.True(Step(() => Hold(null), () => Bricks.Count(b => b.LeftSplitCount == 0 && b.CurBrickInfo.InitialNumber == 1.5f) == 2, 1));
        Assert.Equal(0, Round.CurUpGradeProcess);
        int drops = BelmeRixCoinCollectionLauncher.Instance.GetComponentsInChildren<BelmeRixCoinCollection>().Length;
        var half = Bricks.First(b => b.LeftSplitCount == 0);
        global::Touch.Down(new Vector2(540, 300));
        Assert.True(Step(() => Hold(half), () => Round.CurUpGradeProcess > 0, 5));
        Assert.Equal(0.1f, Round.CurUpGradeProcess, 3);
        Assert.True(RunUntil(() => BelmeRixCoinCollectionLauncher.Instance.GetComponentsInChildren<BelmeRixCoinCollection>().Length > drops, 1));

        // the level's tenth smallest brick fills the bar: the level goes up and its screen opens
        Assert.True(Step(() => Hold(Bricks.FirstOrDefault()), () => Round.CurGameStatus != BelmeRixStatus.Gaming, 120));
        Assert.Equal(BelmeRixStatus.UpGrade, Round.CurGameStatus);
        Assert.Equal(4, BelmeRixData.Instance.GameLevel);
        Assert.True(RunUntil(() => Shown("CNBLevelUpView"), 3));
        AssertNoExceptions();
    }

    [Fact]
    public void AGemPickedUpCountsAsDiamondsAndWithEnoughOfThemABrickOnTheCannonOffersARevival()
    {
        StartRound(diamonds: 1);
        var gem = TrashMan.spawn("BelmeRixCoinCollection", new Vector3(0, -300));
        gem.transform.SetParent(BelmeRixCoinCollectionLauncher.Instance.transform, false);
        gem.GetComponent<BelmeRixCoinCollection>().Launch(BelmeRixCoinCollectionLauncher.DropType.Gem, 2, 0, false);
        gem.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Assert.True(Step(() => Hold(null), () => CNBDataMananger.Instance.Diamond > 1, 3));
        Assert.Equal(3, CNBDataMananger.Instance.Diamond);
        Assert.Equal(2, Round.CurDiamond);
        Assert.Equal(0, Round.CurCoin);

        global::Touch.Down(new Vector2(540, 300));
        Assert.True(Step(() => DragTo(Bricks[0].transform.localPosition.x), () => Round.CurGameStatus != BelmeRixStatus.Gaming, 30));
        Assert.Equal(BelmeRixStatus.Wait, Round.CurGameStatus);
        Assert.True(RunUntil(() => Shown("CNBContinueView"), 3));
        Assert.False(Shown("BelmeRixOverResultView"));
        AssertNoExceptions();
    }
}

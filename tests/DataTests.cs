/*
 * Checks that configuration tables load from resources and parse decimals the same under any
 * culture, and that coin and diamond balances come back after a Restart only when SaveToDisk ran
 * before it.
 */
using System.Globalization;
using CNBData;
using UnityEngine;
using Xunit;
using ZennoMex;

public class DataTests : GameTest
{
    [Fact]
    public void TableModelReadsItsCsvTableFromResources()
    {
        var levels = DALTALINLevelBrickCountControllModel.GetLevelBrickCountControllModels("group_1/CNBLevelBricksConfig");
        Assert.True(levels.ContainsKey(1));
        Assert.True(levels[1].SmallBricksCount > 0);
        // a device whose locale writes decimals with a comma reads the table's "1.5" alike
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // The finally block restores the original culture, so later tests on the same thread
            // are not parsed as German.
            Assert.Equal(1.5f, DALTALINSingleBrickScoreLevelParameterModel.GetSingleBrickScoreLevelParameterConfig("group_1/CNBSingleBrickScoreLevelParameterConfig")[1].S1_P2);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void CoinsAndDiamondsSurviveARestartOnlyOnceSavedToDisk()
    {
        CNBDataMananger.Instance.Coin = 123;
        CNBDataMananger.Instance.Diamond = 7;
        CNBPrefsHelper.Instance.SaveToDisk();
        // This value is set after the save and never written to disk, so Restart drops it and the
        // saved 123 must come back.
        CNBDataMananger.Instance.Coin = 500;
        Restart();
        Assert.Equal(123, CNBDataMananger.Instance.Coin);
        Assert.Equal(7, CNBDataMananger.Instance.Diamond);
    }
}

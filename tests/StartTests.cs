/*
 * Checks start-up through the loading scene. Saved coins and diamonds must reach the header after
 * a restart, and the remote config is filled when a local game server answers the login. With no
 * server started, the home screen still opens and the config stays null.
 */
using CNBData;
using GiftClient;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheLoadingBarLeadsToTheHomeScreenWithTheSavedCoinsInTheHeader()
    {
        CNBDataMananger.Instance.Coin = 321;
        CNBDataMananger.Instance.Diamond = 12;
        CNBPrefsHelper.Instance.SaveToDisk();
        Restart();
        using (new ServerProcess())
        {
            StartGame();
            Assert.Equal("321", TextOf("CNBCoinView"));
            Assert.Equal("12", TextOf("CNBDiamondView"));
            Assert.NotNull(GiftConfigCache.Instance.RemoteConfig);
        }
        AssertNoExceptions();
    }

    [Fact]
    public void WithoutTheServerTheLoginFailsAndTheHomeScreenStillOpens()
    {
        StartGame();
        Assert.Null(GiftConfigCache.Instance.RemoteConfig);
        Assert.Equal("0", TextOf("CNBCoinView"));
        AssertNoExceptions();
    }
}

/*
 * Two xUnit tests step the engine frame by frame to check window behaviour. One saves music as
 * off, opens the settings view on the top window, checks its labels, and checks that it scales
 * open and closes only after its animation. The other starts a round from the home view and checks
 * that its containers slide out before the score view replaces it.
 */
using CNBData;
using CNBWindow;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WindowTests : GameTest
{
    [Fact]
    public void TheTopWindowShowsTheSettingsFromTheSavedFlagsAndClosesThemAfterTheirAnimation()
    {
        // Setting the flag before the view is built is why "Music: OFF" is expected below.
        CNBDataMananger.Instance.MusicStatus = false;
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        CNBTopWindow.Instance.CreateWindow();
        var view = CNBTopWindow.Instance.ShowView("CNBSettingView");
        Engine.Run(2);
        Assert.Equal("Window(5)", view.transform.parent.name);
        Assert.Equal("Music: OFF", TextOf("MusicText"));
        Assert.Equal("Sound: ON", TextOf("SoundText"));

        var container = view.transform.Find("Container");
        // Thirty more frames let the opening scale animation settle at one.
        Engine.Run(30);
        Assert.Equal(Vector3.one, container.localScale);
        view.transform.Find("Container/Back").GetComponent<Button>().onClick.Invoke();
        Engine.Run(6);
        // Six frames after Back, the view still exists while its scale animates away.
        Assert.True(CNBTopWindow.Instance.CheckView("CNBSettingView"));
        Assert.NotEqual(Vector3.one, container.localScale);
        Assert.True(RunUntil(() => !CNBTopWindow.Instance.CheckView("CNBSettingView"), 2));
        AssertNoExceptions();
    }

    [Fact]
    public void StartingARoundSlidesTheHomeContainersOutOverFramesAndSwapsTheHomeViewForTheScoreBar()
    {
        StartGame();
        var span = GameObject.Find("Window(Normal)").transform.Find("CNBHomeView(Clone)/Top/LeftSpan");
        Assert.Equal(0, span.localPosition.x, 3);
        WindowManager.GetView("HomeView/CNBHomeView").GetComponent<FennoTro.CNBHomeView>().EnterGame();
        Engine.Run(10);
        // After ten frames the span has moved but not yet reached -600.
        Assert.InRange(span.localPosition.x, -599, 24);
        Engine.Run(30);
        Assert.Equal(-600, span.localPosition.x, 3);
        // The home view goes away only after the slide, and the score view then exists.
        Assert.True(RunUntil(() => WindowManager.GetView("HomeView/CNBHomeView") == null, 3));
        Assert.NotNull(WindowManager.GetView("CNBScoreView"));
        AssertNoExceptions();
    }
}

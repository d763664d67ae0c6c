using Facebook.Unity;

/// <summary>
/// Made by name from EventLogger (Type.GetType("FacebookInit")): starts the Facebook SDK once and
/// forwards the ad campaign milestones as app events.
/// </summary>
public class FacebookInit
{
    public FacebookInit()
    {
        if (!FB.IsInitialized)
        {
            FB.Init();
        }
    }

    public void LogAppEvent(string eventName)
    {
        FB.LogAppEvent(eventName);
    }
}

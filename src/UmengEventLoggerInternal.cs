using System.Collections.Generic;
using Umeng;

/// <summary>
/// Made by name from UmengEventLogger.ConfigUmeng (Type.GetType("UmengEventLoggerInternal")); passes
/// each call on to the Umeng game analytics SDK.
/// </summary>
public class UmengEventLoggerInternal : IUmengEventLoggerInternal
{
    public void ConfigUmeng(string appKey, string channelId, bool logEnabled)
    {
        GA.SetLogEnabled(logEnabled);
        GA.StartWithAppKeyAndChannelId(appKey, channelId);
    }

    public void LogEvent(string eventName, Dictionary<string, string> dict)
    {
        GA.Event(eventName, dict);
    }

    public void CalEvent(string eventName, Dictionary<string, string> dict, int number)
    {
        GA.Event(eventName, dict, number);
    }

    public void SetUserLevel(int level)
    {
        GA.SetUserLevel(level);
    }

    public void OnStartGameLevel(string level)
    {
        GA.StartLevel(level);
    }

    public void OnFinishGameLevel(string level)
    {
        GA.FinishLevel(level);
    }

    public void OnFailGameLevel(string level)
    {
        GA.FailLevel(level);
    }

    public void OnGameBuy(string item, int number, double price)
    {
        GA.Buy(item, number, price);
    }

    public void OnGameUse(string item, int number, double price)
    {
        GA.Use(item, number, price);
    }

    public void OnGamePay(double money, double coin, int source)
    {
        GA.Pay(money, source, coin);
    }

    /// <summary>
    /// Without an item the bonus is coins; with one it is num of that item worth price each.
    /// </summary>
    public void OnGameBonus(double price, int trigger, int num = 0, string item = null)
    {
        if (item == null)
        {
            GA.Bonus(price, trigger);
        }
        else
        {
            GA.Bonus(item, num, price, trigger);
        }
    }
}

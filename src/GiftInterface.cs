/*
 * Declares three contracts: key-value storage, flat analytics events, and a dictionary-based Umeng
 * logger. The storage contract keeps memory caching (SaveToCache) apart from persisting (Save,
 * SaveAllToDisk), and every storage call defaults isCommonData to true. Both logger contracts
 * share the same level, purchase, use, pay and bonus calls; they differ in how event data is
 * passed and in the Umeng setup call.
 */
using System.Collections.Generic;

/// <summary>
/// IDataSaver接口，本地数据存储
/// </summary>
public interface IDataSaver
{
    /// <summary>
    /// 储存数据到磁盘
    /// </summary>
    /// <param name="isCommonData">common data包含在domain中</param>
    void Save<T>(string key, T value, bool isCommonData = true);

    /// <summary>
    /// 储存数据到内存
    /// </summary>
    void SaveToCache<T>(string key, T value, bool isCommonData = true);

    /// <summary>
    /// 获取本地数据
    /// </summary>
    T GetValue<T>(string key, T defaultValue, bool isCommonData = true);
    
    /// <summary>
    /// 储存数据到磁盘
    /// </summary>
    void SaveAllToDisk();
}

/// <summary>
/// IEventLogger接口，日志上报接口
/// </summary>
public interface IEventLogger
{
    void LogEvent(string eventName, string key, string value);
    /// <summary>
    /// Like LogEvent, but it also carries an integer count.
    /// </summary>
    void calEvent(string eventName, string key, string value, int number);
    void SetUserLevel(int level);
    void OnStartGameLevel(string level);
    void OnFinishGameLevel(string level);
    void OnFailGameLevel(string level);
    void OnGameBuy(string item, int number, double price);
    void OnGameUse(string item, int number, double price);
    void OnGamePay(double money, double coin, int source);
    /// <summary>
    /// num and item are optional and default to 0 and null, so a bonus can be reported with only a
    /// price and a trigger.
    /// </summary>
    void OnGameBonus(double price, int trigger, int num = 0, string item = null);
}

/// <summary>
/// Umeng事件日志接口
/// </summary>
public interface IUmengEventLoggerInternal
{
    /// <summary>
    /// Takes the app key, channel id and a logging switch; the event methods below take a
    /// dictionary of values instead of a single key and value.
    /// </summary>
    void ConfigUmeng(string appKey, string channelId, bool logEnabled);
    void LogEvent(string eventName, Dictionary<string, string> dict);
    void CalEvent(string eventName, Dictionary<string, string> dict, int number);
    void SetUserLevel(int level);
    void OnStartGameLevel(string level);
    void OnFinishGameLevel(string level);
    void OnFailGameLevel(string level);
    void OnGameBuy(string item, int number, double price);
    void OnGameUse(string item, int number, double price);
    void OnGamePay(double money, double coin, int source);
    void OnGameBonus(double price, int trigger, int num = 0, string item = null);
}

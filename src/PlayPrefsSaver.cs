using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Keeps values in PlayerPrefs under their plain keys (ints and floats as such, anything else as
/// invariant text), so code that reads PlayerPrefs directly sees them; SaveAllToDisk flushes.
/// </summary>
public class PlayPrefsSaver : IDataSaver
{
    public void Save<T>(string key, T value, bool isCommonData = true)
    {
        SaveToCache(key, value, isCommonData);
        SaveAllToDisk();
    }

    public void SaveToCache<T>(string key, T value, bool isCommonData = true)
    {
        object boxed = value;
        if (boxed is int)
        {
            PlayerPrefs.SetInt(key, (int)boxed);
        }
        else if (boxed is float)
        {
            PlayerPrefs.SetFloat(key, (float)boxed);
        }
        else
        {
            PlayerPrefs.SetString(key, Convert.ToString(boxed, CultureInfo.InvariantCulture));
        }
    }

    public T GetValue<T>(string key, T defaultValue, bool isCommonData = true)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }
        if (typeof(T) == typeof(int))
        {
            return (T)(object)PlayerPrefs.GetInt(key);
        }
        if (typeof(T) == typeof(float))
        {
            return (T)(object)PlayerPrefs.GetFloat(key);
        }
        return (T)Convert.ChangeType(PlayerPrefs.GetString(key), typeof(T), CultureInfo.InvariantCulture);
    }

    public void SaveAllToDisk()
    {
        PlayerPrefs.Save();
    }
}

using System;

/// <summary>
/// Unix-epoch conversions; DateTimes are taken and given as they are, with no time-zone shift.
/// </summary>
public static class TimeUtils
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0);

    public static long GetCurrentUTSeconds()
    {
        return (long)(DateTime.UtcNow - Epoch).TotalSeconds;
    }

    public static long GetCurrentUTCMilliSeconds()
    {
        return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
    }

    public static DateTime ConvertUTCSecondToDateTime(long seconds)
    {
        return Epoch.AddSeconds(seconds);
    }

    public static long ConvertDateTimeToUTC(DateTime time)
    {
        return (long)(time - Epoch).TotalSeconds;
    }

    /// <summary>
    /// Seconds as "HH:MM:SS".
    /// </summary>
    public static string GetTimeFormat(double seconds)
    {
        long total = (long)seconds;
        return string.Format("{0:D2}:{1:D2}:{2:D2}", total / 3600, total % 3600 / 60, total % 60);
    }

    public static string GetRemainTimeString(long seconds)
    {
        return GetTimeFormat(seconds);
    }
}

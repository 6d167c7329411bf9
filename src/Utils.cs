/*
 * Helpers for text and time: a blank-string test, whole seconds since a fixed UTC origin with
 * clock-style formats, and number parsing with comma-separated colour and vector text that is
 * written and read in the invariant culture, so the two directions match.
 */
using System;
using UnityEngine;
using System.Globalization;

public static class Utils
{
    private static readonly DateTime TimeOrigin = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static bool isNull(string s)
    {
        // Null, empty and whitespace-only strings all count as blank.
        return s == null || s.Trim().Length == 0;
    }

    // Seconds since 2000-01-01 UTC, small enough to be saved as an int.
    public static long GetTimeNow()
    {
        return (long)(DateTime.UtcNow - TimeOrigin).TotalSeconds;
    }

    // 3725 seconds gives "1:02:05".
    public static string FormatTimeWithHour(long time)
    {
        // Hours are neither padded nor wrapped, so 90000 seconds gives "25:00:00".
        return string.Format("{0}:{1:d2}:{2:d2}", time / 3600, time / 60 % 60, time % 60);
    }

    // 65 seconds gives "01:05".
    public static string FormatTimeWithMinute(int seconds)
    {
        return string.Format("{0:d2}:{1:d2}", seconds / 60, seconds % 60);
    }

    public static int parseInt(string s)
    {
        // Uses the current culture, unlike parseFloat, and throws on empty or non-numeric text.
        return int.Parse(s);
    }

    public static float parseFloat(string s)
    {
        // The invariant culture keeps '.' as the decimal point, so text saved by ColorToString
        // reads back the same under any device locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // Colours are written "r,g,b,a" and vectors "x,y".
    public static Color StringToColor(string s)
    {
        string[] p = s.Split(',');
        // Fewer than four parts throws; extra parts are ignored.
        return new Color(parseFloat(p[0]), parseFloat(p[1]), parseFloat(p[2]), parseFloat(p[3]));
    }

    public static string ColorToString(Color c)
    {
        return c.r.ToString(CultureInfo.InvariantCulture) + "," + c.g.ToString(CultureInfo.InvariantCulture) + "," +
            c.b.ToString(CultureInfo.InvariantCulture) + "," + c.a.ToString(CultureInfo.InvariantCulture);
    }

    public static Vector2 StringToVector2(string s)
    {
        string[] p = s.Split(',');
        return new Vector2(parseFloat(p[0]), parseFloat(p[1]));
    }

    public static string Vector2ToString(Vector2 v)
    {
        return v.x.ToString(CultureInfo.InvariantCulture) + "," + v.y.ToString(CultureInfo.InvariantCulture);
    }
}

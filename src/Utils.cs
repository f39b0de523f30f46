using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Random = UnityEngine.Random;

public static class Utils
{
    public static readonly DateTime UnixStartTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Writes every non-ASCII character as \uXXXX; DecodeEncodedNonAsciiCharacters undoes it.
    /// </summary>
    public static string EncodeNonAsciiCharacters(this string value)
    {
        var sb = new StringBuilder();
        foreach (char c in value)
        {
            if (c > 127)
            {
                sb.Append("\\u").Append(((int) c).ToString("x4"));
            }
            else
            {
                sb.Append(c);
            }
        }
        return sb.ToString();
    }

    public static string DecodeEncodedNonAsciiCharacters(this string value)
    {
        return Regex.Replace(value, @"\\u([0-9a-fA-F]{4})",
            m => ((char) int.Parse(m.Groups[1].Value, NumberStyles.HexNumber)).ToString());
    }

    /// <summary>
    /// True on the frame the key goes down with exactly these modifiers held.
    /// </summary>
    public static bool GetKeyDown(KeyCode key, bool shift = false, bool ctrl = false, bool alt = false)
    {
        return Input.GetKeyDown(key)
               && shift == (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
               && ctrl == (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
               && alt == (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt));
    }

    /// <summary>
    /// Arguments of the page a web player runs in; there is no web player here, so always null.
    /// </summary>
    public static string GetWebArgument(string name)
    {
        return null;
    }

    public static void SetTimeScale(float scale)
    {
        Time.timeScale = scale;
    }

    public static byte[] UTF8GetBytes(string s)
    {
        return Encoding.UTF8.GetBytes(s);
    }

    public static byte[] UTF8GetBytes(char[] chars)
    {
        return Encoding.UTF8.GetBytes(chars);
    }

    public static string GetString(byte[] bytes)
    {
        return Encoding.UTF8.GetString(bytes);
    }

    public static string ToBase64String(byte[] bytes)
    {
        return Convert.ToBase64String(bytes);
    }

    public static void AppendSemicolon(StringBuilder sb, string value)
    {
        sb.Append(value).Append(';');
    }

    /// <summary>
    /// The window size and placement are a web player's; here the URL goes to Application.OpenURL.
    /// </summary>
    public static void OpenUrl(string url, int width, int height, bool newWindow)
    {
        Application.OpenURL(url);
    }

    public static bool BackButtonWasPressed()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }

    public static void ToggleFullscreen()
    {
        Screen.fullScreen = !Screen.fullScreen;
    }

    public static bool IsFullscreen()
    {
        return Screen.fullScreen;
    }

    public static string[] Split(string s, char separator)
    {
        return s.Split(separator);
    }

    public static string Multiply(string s, int count)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < count; i++)
        {
            sb.Append(s);
        }
        return sb.ToString();
    }

    public static string GetDeviceName()
    {
        return SystemInfo.deviceName;
    }

    /// <summary>
    /// Fisher-Yates in place, on UnityEngine.Random so a seeded run repeats.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T t = list[i];
            list[i] = list[j];
            list[j] = t;
        }
    }
}

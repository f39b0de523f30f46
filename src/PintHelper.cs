using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Support for pint and pfloat. In memory each value is XOR-ed with its own key and carries a
/// check word; a value changed behind the program's back fails the check on its next read and
/// is reported by CheckHacking. In a save a pint is the string "salt.value.check" (hex): value is
/// XOR-ed with a key made of GlobalSetup.WealthKey, the salt and the last two member names of
/// the path being written (e.g. "Boosters/Joker"), and check is 16 bits of a mix of the value
/// and that key, so a changed, made-up or moved value does not pass. The salt is SaveRandom,
/// counted up per value from the reset that Progress makes before each save, so the same
/// progress always gives the same text (and hash).
/// </summary>
public static class PintHelper
{
    public static int SaveRandom;

    /// <summary>
    /// Set before a save is read: from then on a save value that fails its check marks WasHacked.
    /// </summary>
    public static bool CheckSave;

    /// <summary>
    /// Set when tampering was found; GameLogic records no win after it.
    /// </summary>
    public static bool WasHacked;

    private static readonly List<string> memberNames = new List<string>();
    private static int keySeed;
    private static bool memoryHacked;

    public static void PushMemberName(string name)
    {
        memberNames.Add(name);
    }

    public static void PopMemberName()
    {
        if (memberNames.Count > 0)
        {
            memberNames.RemoveAt(memberNames.Count - 1);
        }
    }

    /// <summary>
    /// Called every frame: a failed in-memory check found since the last call is reported here.
    /// </summary>
    public static void CheckHacking()
    {
        if (memoryHacked)
        {
            memoryHacked = false;
            ReportHack("memory");
        }
    }

    internal static int NextKey()
    {
        return keySeed = unchecked(keySeed + 0x61C88647);
    }

    /// <summary>
    /// Mix(0, 0) is 0, so a default (all-zero) pint or pfloat reads as a valid 0.
    /// </summary>
    internal static int Mix(int value, int key)
    {
        return unchecked(value * -1640531535 ^ key * 0x2545F491 ^ (int) ((uint) key >> 13));
    }

    internal static int Verify(int value, int key, int check)
    {
        if (check != Mix(value, key) && GlobalSetup.CheckMemoryHacking)
        {
            memoryHacked = true;
        }
        return value;
    }

    internal static JSONValue Encode(int value)
    {
        int salt = SaveRandom++;
        int key = SaveKey(salt);
        return string.Format("{0:x}.{1:x8}.{2:x4}", salt, value ^ key, Mix(value, key) & 0xFFFF);
    }

    /// <summary>
    /// A missing value reads as 0. A plain JSON number (never written by Encode) reads as itself
    /// and a coded value that fails its check as 0; while CheckSave is on, both mark WasHacked.
    /// </summary>
    internal static int Decode(JSONValue json)
    {
        if (json == null || json.Type == JSONValueType.Null)
        {
            return 0;
        }
        if (json.Type == JSONValueType.Long || json.Type == JSONValueType.Number)
        {
            Fail(json);
            return (int) json.Long;
        }
        string[] parts = (json.Str ?? string.Empty).Split('.');
        int salt, coded, check;
        if (parts.Length == 3 && ParseHex(parts[0], out salt) && ParseHex(parts[1], out coded) &&
            ParseHex(parts[2], out check))
        {
            int key = SaveKey(salt);
            int value = coded ^ key;
            if ((Mix(value, key) & 0xFFFF) == check)
            {
                return value;
            }
        }
        Fail(json);
        return 0;
    }

    private static void Fail(JSONValue json)
    {
        if (CheckSave)
        {
            ReportHack(string.Join("/", memberNames) + " = " + json);
        }
    }

    private static int SaveKey(int salt)
    {
        int n = memberNames.Count;
        string name = n == 0 ? string.Empty : n == 1 ? memberNames[0] : memberNames[n - 2] + "/" + memberNames[n - 1];
        return unchecked(Encryption.HashInt(name) ^ GlobalSetup.WealthKey ^ salt * -1640531535);
    }

    private static bool ParseHex(string s, out int value)
    {
        return int.TryParse(s, System.Globalization.NumberStyles.AllowHexSpecifier, null, out value);
    }

    private static void ReportHack(string element)
    {
        WasHacked = true;
        Debug.LogWarning("Hacking detected: " + element);
        StatisticCollector.HackingAttempt(element);
    }
}

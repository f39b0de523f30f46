/*
 * Keeps the player's resource amounts, the enchant types they own and the time of the last life
 * increase, and converts them to and from JSON. A new instance starts with 10 rubies and full
 * lives. DeserializeJson starts from such an instance and replaces each part only when the JSON
 * has it. Fits, Consume, Get, Set and AddLocally read and write the single Resources dictionary.
 * The enchant set is kept beside that dictionary, so a given enchant appears in both. Each field
 * is wrapped in a PintHelper push/pop pair.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class ServerSynchronizedWealth : RequestDecoder<ServerSynchronizedWealth>, PlayerWealth
{
    /// <summary>
    /// These defaults hold when no saved data replaces them; lastHeartIncrease starts at the
    /// current UTC time.
    /// </summary>
    public ServerSynchronizedWealth()
    {
        Resources = new DictionaryFixed<WealthType, pint>();
        Resources[WealthType.RUBIES] = 10;
        Resources[WealthType.LIVES] = RubySetup.MaxLives;
        lastHeartIncrease = DateTime.UtcNow;
    }

    public DictionaryFixed<WealthType, pint> Resources;

    public DateTime lastHeartIncrease;

    /// <summary>
    /// Set of enchant types owned; GiveEnchant and RemoveEnchant keep it in step with Resources.
    /// </summary>
    public HashSet<WealthType> enchants = new HashSet<WealthType>();


    public static ServerSynchronizedWealth Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static ServerSynchronizedWealth DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        var o = new ServerSynchronizedWealth();

        PintHelper.PushMemberName("Resources");
        var resources = source.GetObject("Resources");
        // A present "Resources" object replaces the whole dictionary, so the default rubies and
        // lives are dropped. For example, a save holding only RUBIES leaves no LIVES entry, and
        // Get then reports 0 lives.
        if (resources != null)
        {
            o.Resources = new DictionaryFixed<WealthType, pint>();
            foreach (var kvp in resources)
            {
                // Keys go through Utils.DecodeEncodedNonAsciiCharacters and then Enum.Parse, which
                // throws on a name that is not in WealthType.
                WealthType type = (WealthType)Enum.Parse(typeof(WealthType), Utils.DecodeEncodedNonAsciiCharacters(kvp.Key));
                PintHelper.PushMemberName(type.ToString());
                var amount = pint.Parse(kvp.Value);
                PintHelper.PopMemberName();
                o.Resources.Add(type, amount);
            }
        }
        PintHelper.PopMemberName();

        PintHelper.PushMemberName("enchants");
        var enchants = source.GetArray("enchants");
        if (enchants != null)
        {
            o.enchants = new HashSet<WealthType>();
            foreach (var item in enchants)
            {
                WealthType enchant = (WealthType)Enum.Parse(typeof(WealthType), Utils.DecodeEncodedNonAsciiCharacters(item.Str));
                o.enchants.Add(enchant);
            }
        }
        PintHelper.PopMemberName();

        PintHelper.PushMemberName("lastHeartIncrease");
        // Both spellings of the key end in the same field, once directly and once through the
        // property. When both parse, the capitalized one wins because it is read second. A missing
        // or bad value leaves the constructor's UtcNow.
        if (!string.IsNullOrEmpty(source.GetString("lastHeartIncrease")))
        {
            try
            {
                o.lastHeartIncrease = DateTime.Parse(source.GetString("lastHeartIncrease"));
            }
            catch (FormatException e)
            {
                Debug.Log("Wrong date format: " + source.GetString("lastHeartIncrease"));
            }
        }
        PintHelper.PopMemberName();

        PintHelper.PushMemberName("LastHeartIncrease");
        if (!string.IsNullOrEmpty(source.GetString("LastHeartIncrease")))
        {
            try
            {
                o.LastHeartIncrease = DateTime.Parse(source.GetString("LastHeartIncrease"));
            }
            catch (FormatException e)
            {
                Debug.Log("Wrong date format: " + source.GetString("LastHeartIncrease"));
            }
        }
        PintHelper.PopMemberName();

        return o;
    }


    public override string Serialize()
    {
        return SerializeJson().ToString();
    }


    public JsonObject SerializeJson()
    {
        var o = new JsonObject();
        PintHelper.PushMemberName("Resources");
        if (Resources != null)
        {
            var resources = new JsonObject();
            foreach (var kvp in Resources)
            {
                PintHelper.PushMemberName(kvp.Key.ToString());
                // Amounts are written via EncryptForSave, the counterpart of pint.Parse in
                // DeserializeJson.
                resources.Add(kvp.Key.ToString(), kvp.Value.EncryptForSave());
                PintHelper.PopMemberName();
            }
            o.Add("Resources", resources);
        }
        PintHelper.PopMemberName();

        PintHelper.PushMemberName("enchants");
        if (enchants != null)
        {
            var arr = new JSONArray();
            foreach (var item in enchants)
            {
                arr.Add(item.ToString());
            }
            o.Add("enchants", arr);
        }
        PintHelper.PopMemberName();

        PintHelper.PushMemberName("lastHeartIncrease");
        // The same time is written under both key spellings, in DateTime.ToString's
        // current-culture format.
        o.Add("lastHeartIncrease", lastHeartIncrease.ToString());
        PintHelper.PopMemberName();

        PintHelper.PushMemberName("LastHeartIncrease");
        o.Add("LastHeartIncrease", LastHeartIncrease.ToString());
        PintHelper.PopMemberName();
        return o;
    }

    public bool Fits(WealthType resourceType, int value)
    {
        // A missing type counts as too little. For example, 10 rubies fit a cost of 10 but not 11.
        if (!Resources.ContainsKey(resourceType) || (int)Resources[resourceType] < value)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public bool Consume(WealthType resourceType, int value, TransactionType type)
    {
        if (!Resources.ContainsKey(resourceType) || (int)Resources[resourceType] < value)
        {
            return false;
        }
        else
        {
            // The amount is deducted only after the same check Fits makes, so a failed call leaves
            // it unchanged. For example, 10 rubies minus 3 leaves 7.
            Resources[resourceType] = (int)Resources[resourceType] - value;
            return true;
        }
    }

    public int Get(WealthType resourceType)
    {
        pint result;
        if (Resources.TryGetValue(resourceType, out result))
        {
            // pint converts implicitly to int here, and an absent type reads as 0.
            return result;
        }
        else
        {
            return 0;
        }
    }

    public void Set(WealthType resourceType, int amount)
    {
        if (resourceType == WealthType.LIVES)
        {
            // Lives are capped at RubySetup.MaxLives; other types are stored as given, with no
            // lower bound.
            amount = Mathf.Min(RubySetup.MaxLives, amount);
        }
        Resources[resourceType] = amount;
    }

    public bool HasEnchant(WealthType itemType)
    {
        return enchants.Contains(itemType);
    }

    public void GiveEnchant(WealthType itemType)
    {
        enchants.Add(itemType);
        // The enchant is also recorded as an amount of 1, so Get and Fits see it.
        Resources[itemType] = 1;
    }

    public void RemoveEnchant(WealthType itemType)
    {
        // Removes both the amount and the set entry, undoing GiveEnchant.
        Resources.Remove(itemType);
        enchants.Remove(itemType);
    }

    public DateTime LastHeartIncrease
    {
        get
        {
            return lastHeartIncrease;
        }
        set
        {
            lastHeartIncrease = value;
        }
    }

    public void AddLocally(WealthType resourceType, int amount, TransactionType txType, DateTime when)
    {
        // A missing type starts at 0 so the addition has a base; adding 5 to a type with no entry
        // stores 5.
        if (!Resources.ContainsKey(resourceType))
        {
            Resources.Add(resourceType, 0);
        }
        int newValue = (int)Resources[resourceType] + amount;
        if (resourceType == WealthType.LIVES)
        {
            // Lives are clamped after adding. If MaxLives were 5, then 4 lives plus 3 would store
            // 5.
            newValue = Mathf.Min(RubySetup.MaxLives, newValue);
        }
        Resources[resourceType] = newValue;
    }
}

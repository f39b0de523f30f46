/*
 * Keeps BonusHistory entries keyed by name, created from a data string that is logged first.
 * Deserialize returns an empty map, so both an empty and a non-empty string start the holder
 * empty. Entries come in only through AddHistory.
 */
using UnityEngine;

public class BonusHistoryHolder
{
    private DictionaryFixed<string, BonusHistory> histories;

    public BonusHistoryHolder(string data)
    {
        Debug.Log("Loading history from: " + data);
        histories = string.IsNullOrEmpty(data) ? new DictionaryFixed<string, BonusHistory>() : Deserialize(data);
    }

    private DictionaryFixed<string, BonusHistory> Deserialize(string data)
    {
        return new DictionaryFixed<string, BonusHistory>();
    }

    public void AddHistory(string name, BonusHistory history)
    {
        histories[name] = history;
    }

    public BonusHistory GetHistory(string name)
    {
        BonusHistory history;
        histories.TryGetValue(name, out history);
        return history;
    }

    public string GetAsJson()
    {
        // With nothing stored the result is null. With any entry the result is the empty string
        // below, so a caller can tell the two cases apart.
        if (histories.Count == 0)
        {
            return null;
        }

        return string.Empty;
    }
}

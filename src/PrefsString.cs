using UnityEngine;

/// <summary>
/// A string kept in PlayerPrefs under a key; reading it gives the stored value.
/// </summary>
public class PrefsString
{
    private readonly string key;

    public PrefsString(string key)
    {
        this.key = key;
    }

    public static implicit operator string(PrefsString s)
    {
        return s == null ? null : PlayerPrefs.GetString(s.key);
    }
}

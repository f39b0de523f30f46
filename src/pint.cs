/*
 * Keeps an int XORed with a key from PintHelper.NextKey, next to a check from PintHelper.Mix;
 * GetValue undoes the XOR and returns what PintHelper.Verify makes of the value, key and check.
 */
using Boomlagoon.JSON;

/// <summary>
/// Protected int (see PintHelper): converts to and from int implicitly; default is 0.
/// </summary>
public struct pint
{
    private int key;
    private int coded;
    private int check;

    public pint(int value)
    {
        key = PintHelper.NextKey();
        coded = value ^ key;
        check = PintHelper.Mix(value, key);
    }

    public int GetValue()
    {
        return PintHelper.Verify(coded ^ key, key, check);
    }

    /// <summary>
    /// Encode gets only the plain value, never the key or the coded field; Parse decodes it and
    /// builds a new pint with a fresh key.
    /// </summary>
    public JSONValue EncryptForSave()
    {
        return PintHelper.Encode(GetValue());
    }

    public static pint Parse(JSONValue value)
    {
        return new pint(PintHelper.Decode(value));
    }

    public static implicit operator int(pint v)
    {
        return v.GetValue();
    }

    public static implicit operator pint(int v)
    {
        return new pint(v);
    }

    public override string ToString()
    {
        return GetValue().ToString();
    }
}

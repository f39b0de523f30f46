/*
 * Keeps a float's raw 32 bits XORed with a key from PintHelper.NextKey, next to a check from
 * PintHelper.Mix; GetValue undoes the XOR and reads the bits PintHelper.Verify gives back as a
 * float.
 */
using System;

/// <summary>
/// Protected float, kept like pint on the float's bits; default is 0.
/// </summary>
public struct pfloat
{
    private int key;
    private int coded;
    private int check;

    public pfloat(float value)
    {
        int bits = BitConverter.SingleToInt32Bits(value);
        key = PintHelper.NextKey();
        coded = bits ^ key;
        check = PintHelper.Mix(bits, key);
    }

    public float GetValue()
    {
        return BitConverter.Int32BitsToSingle(PintHelper.Verify(coded ^ key, key, check));
    }

    public static implicit operator float(pfloat v)
    {
        return v.GetValue();
    }

    public static implicit operator pfloat(float v)
    {
        return new pfloat(v);
    }

    public override string ToString()
    {
        return GetValue().ToString();
    }
}

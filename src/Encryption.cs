using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Hashes for saves, request signatures and server choice, and the PlayerPrefs save cipher:
/// Encrypt gives base64 of the UTF-8 text XOR-ed with a fixed key. AutoDecryptJson also
/// takes plain JSON and plain base64 JSON (the form IntegrationService uploads).
/// </summary>
public static class Encryption
{
    // No zero byte, so an encrypted text never starts with the '{' of plain JSON.
    private static readonly byte[] Key = Encoding.UTF8.GetBytes("Encryption.SaveKey");

    public static byte[] Md5(string s)
    {
        return MD5.HashData(Encoding.UTF8.GetBytes(s ?? string.Empty));
    }

    /// <summary>
    /// Lower-case hex MD5 of the UTF-8 text; the same text always gives the same hash.
    /// </summary>
    public static string HashString(string s)
    {
        return Convert.ToHexString(Md5(s)).ToLowerInvariant();
    }

    /// <summary>
    /// Stable across runs and machines (unlike string.GetHashCode), and never negative, so
    /// Abs(hash) % n is a valid index.
    /// </summary>
    public static int HashInt(string s)
    {
        return BitConverter.ToInt32(Md5(s), 0) & int.MaxValue;
    }

    public static string Encrypt(string s)
    {
        return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(s)));
    }

    /// <summary>
    /// Plain JSON object text.
    /// </summary>
    public static bool IsDecrypted(string s)
    {
        return s != null && s.TrimStart().StartsWith("{");
    }

    /// <summary>
    /// Null when there is nothing stored. Text that is neither JSON nor a form of it that this
    /// class writes throws FormatException.
    /// </summary>
    public static string AutoDecryptJson(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return null;
        }
        if (IsDecrypted(s))
        {
            return s;
        }
        byte[] bytes = Convert.FromBase64String(s.Trim());
        string text = Encoding.UTF8.GetString(Xor(bytes));
        if (IsDecrypted(text))
        {
            return text;
        }
        text = Encoding.UTF8.GetString(bytes);
        if (IsDecrypted(text))
        {
            return text;
        }
        throw new FormatException("Not a saved JSON text");
    }

    private static byte[] Xor(byte[] bytes)
    {
        var result = new byte[bytes.Length];
        for (int i = 0; i < bytes.Length; i++)
        {
            result[i] = (byte) (bytes[i] ^ Key[i % Key.Length]);
        }
        return result;
    }
}

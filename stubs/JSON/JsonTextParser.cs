// Stand-in helper for the plug-ins' JSON decoders (Facebook.MiniJSON, JSON.JsonDecode): one small parser.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Parses JSON text to Dictionary&lt;string, object&gt;, List&lt;object&gt;, long (whole numbers
/// that fit), double, string, bool and null. Throws FormatException on bad text.
/// </summary>
internal class JsonTextParser
{
    private readonly string s;
    private int i;

    private JsonTextParser(string s)
    {
        this.s = s;
    }

    public static object Parse(string text)
    {
        var parser = new JsonTextParser(text);
        object value = parser.ParseValue();
        if (parser.Peek() != '\0')
        {
            throw new FormatException("Unexpected text at " + parser.i);
        }
        return value;
    }

    private char Peek()
    {
        while (i < s.Length && char.IsWhiteSpace(s[i]))
        {
            i++;
        }
        return i < s.Length ? s[i] : '\0';
    }

    private void Expect(char c)
    {
        if (Peek() != c)
        {
            throw new FormatException("Expected '" + c + "' at " + i);
        }
        i++;
    }

    private object ParseValue()
    {
        switch (Peek())
        {
            case '{':
                i++;
                var obj = new Dictionary<string, object>();
                if (Peek() == '}')
                {
                    i++;
                    return obj;
                }
                while (true)
                {
                    if (Peek() != '"')
                    {
                        throw new FormatException("Expected a key at " + i);
                    }
                    string key = ParseString();
                    Expect(':');
                    obj[key] = ParseValue();
                    if (Peek() == '}')
                    {
                        i++;
                        return obj;
                    }
                    Expect(',');
                }
            case '[':
                i++;
                var list = new List<object>();
                if (Peek() == ']')
                {
                    i++;
                    return list;
                }
                while (true)
                {
                    list.Add(ParseValue());
                    if (Peek() == ']')
                    {
                        i++;
                        return list;
                    }
                    Expect(',');
                }
            case '"':
                return ParseString();
            case 't':
                return Word("true", true);
            case 'f':
                return Word("false", false);
            case 'n':
                return Word("null", null);
            default:
                return ParseNumber();
        }
    }

    private object Word(string word, object value)
    {
        if (string.CompareOrdinal(s, i, word, 0, word.Length) != 0)
        {
            throw new FormatException("Unexpected text at " + i);
        }
        i += word.Length;
        return value;
    }

    private string ParseString()
    {
        var sb = new StringBuilder();
        i++;
        while (i < s.Length)
        {
            char c = s[i++];
            if (c == '"')
            {
                return sb.ToString();
            }
            if (c != '\\' || i >= s.Length)
            {
                sb.Append(c);
                continue;
            }
            c = s[i++];
            switch (c)
            {
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'u':
                    int code;
                    if (i + 4 > s.Length || !int.TryParse(s.Substring(i, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                    {
                        throw new FormatException("Bad \\u escape at " + i);
                    }
                    sb.Append((char)code);
                    i += 4;
                    break;
                default: sb.Append(c); break;
            }
        }
        throw new FormatException("Unterminated string");
    }

    private object ParseNumber()
    {
        int start = i;
        while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0)
        {
            i++;
        }
        string text = s.Substring(start, i - start);
        long l;
        if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
        {
            return l;
        }
        double d;
        if (text.Length > 0 && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
        {
            return d;
        }
        throw new FormatException("Bad value at " + start);
    }
}

/*
 * Represents one JSON value tagged by Type, and parses and writes JSON text. ParseText drives a
 * recursive-descent parser in which every Parse method shares one cursor, passed by ref. Each
 * method starts at the cursor and leaves it just past what it read. Every parse error is a
 * FormatException, caught once in ParseText and turned into null. ToString writes the value back,
 * escaping strings through Quote.
 */
using System;
using System.Globalization;
using System.Text;

namespace Boomlagoon.JSON
{
    /// <summary>
    /// One JSON value. A null string, object or array becomes a Null value. Long and Number read
    /// each other's values, so a whole number written as either can be read as either.
    /// </summary>
    public class JSONValue
    {
        /// <summary>
        /// Only the field matching Type holds a value, and the getters below convert between the
        /// two.
        /// </summary>
        private double number;
        private long longValue;

        public JSONValueType Type { get; private set; }
        public string Str { get; private set; }
        public bool Boolean { get; private set; }
        public JsonObject Obj { get; private set; }
        public JSONArray Array { get; private set; }

        public double Number
        {
            // Any type other than Long or Number reads as 0 here, since number keeps its default.
            get { return Type == JSONValueType.Long ? longValue : number; }
        }

        public long Long
        {
            // The cast truncates toward zero, so a Number of 2.9 reads as Long 2 and -2.9 as -2.
            get { return Type == JSONValueType.Number ? (long)number : longValue; }
        }

        /// <summary>
        /// Used for Null. Every other property keeps its default.
        /// </summary>
        public JSONValue(JSONValueType type)
        {
            Type = type;
        }

        public JSONValue(string str)
        {
            Type = str == null ? JSONValueType.Null : JSONValueType.String;
            Str = str;
        }

        public JSONValue(double number)
        {
            Type = JSONValueType.Number;
            this.number = number;
        }

        public JSONValue(long number)
        {
            Type = JSONValueType.Long;
            longValue = number;
        }

        public JSONValue(bool boolean)
        {
            Type = JSONValueType.Boolean;
            Boolean = boolean;
        }

        public JSONValue(JsonObject obj)
        {
            Type = obj == null ? JSONValueType.Null : JSONValueType.Object;
            Obj = obj;
        }

        public JSONValue(JSONArray array)
        {
            Type = array == null ? JSONValueType.Null : JSONValueType.Array;
            Array = array;
        }

        /// <summary>
        /// An int takes the long operator, because long is the more specific of the two numeric
        /// source types, so "JSONValue v = 5" gives a Long.
        /// </summary>
        public static implicit operator JSONValue(string str) { return new JSONValue(str); }
        public static implicit operator JSONValue(double number) { return new JSONValue(number); }
        public static implicit operator JSONValue(long number) { return new JSONValue(number); }
        public static implicit operator JSONValue(bool boolean) { return new JSONValue(boolean); }
        public static implicit operator JSONValue(JsonObject obj) { return new JSONValue(obj); }
        public static implicit operator JSONValue(JSONArray array) { return new JSONValue(array); }

        public override string ToString()
        {
            switch (Type)
            {
                case JSONValueType.String:
                    return Quote(Str);
                case JSONValueType.Number:
                    // The round-trip format writes enough digits that parsing the text back gives
                    // the same double.
                    return number.ToString("R", CultureInfo.InvariantCulture);
                case JSONValueType.Long:
                    return longValue.ToString(CultureInfo.InvariantCulture);
                case JSONValueType.Object:
                    return Obj.ToString();
                case JSONValueType.Array:
                    return Array.ToString();
                case JSONValueType.Boolean:
                    return Boolean ? "true" : "false";
                default:
                    return "null";
            }
        }

        /// <summary>
        /// Never given null by ToString, because a null string produces a Null value rather than a
        /// String.
        /// </summary>
        internal static string Quote(string s)
        {
            var sb = new StringBuilder(s.Length + 2);
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.Append('"').ToString();
        }

        /// <summary>
        /// Parses a whole text as one value; null when the text is empty or not valid JSON.
        /// </summary>
        internal static JSONValue ParseText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            try
            {
                int i = 0;
                JSONValue value = ParseValue(text, ref i);
                SkipSpace(text, ref i);
                // Only whitespace may follow the value. In "1 2" the cursor stops at the 2, so the
                // result is null.
                return i == text.Length ? value : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static void SkipSpace(string s, ref int i)
        {
            // Only the four JSON whitespace characters are skipped.
            while (i < s.Length && (s[i] == ' ' || s[i] == '\t' || s[i] == '\n' || s[i] == '\r'))
            {
                i++;
            }
        }

        private static char Next(string s, ref int i)
        {
            // Peeks without consuming, and throws when the text has run out.
            SkipSpace(s, ref i);
            if (i >= s.Length)
            {
                throw new FormatException("Unexpected end of JSON");
            }
            return s[i];
        }

        private static void Expect(string s, ref int i, char c)
        {
            if (Next(s, ref i) != c)
            {
                throw new FormatException("Expected '" + c + "' at " + i);
            }
            // Consumes exactly the expected character after any whitespace.
            i++;
        }

        private static JSONValue ParseValue(string s, ref int i)
        {
            char c = Next(s, ref i);
            switch (c)
            {
                case '{':
                    i++;
                    var obj = new JsonObject();
                    // Handles the empty object "{}" before the loop, which requires a key.
                    if (Next(s, ref i) == '}')
                    {
                        i++;
                        return obj;
                    }
                    while (true)
                    {
                        // Keys must be quoted. A trailing comma, as in {"a":1,}, fails here
                        // because a brace follows the comma.
                        if (Next(s, ref i) != '"')
                        {
                            throw new FormatException("Expected a key at " + i);
                        }
                        string key = ParseString(s, ref i);
                        Expect(s, ref i, ':');
                        obj.Add(key, ParseValue(s, ref i));
                        if (Next(s, ref i) == '}')
                        {
                            i++;
                            return obj;
                        }
                        Expect(s, ref i, ',');
                    }
                case '[':
                    i++;
                    var array = new JSONArray();
                    if (Next(s, ref i) == ']')
                    {
                        i++;
                        return array;
                    }
                    while (true)
                    {
                        array.Add(ParseValue(s, ref i));
                        if (Next(s, ref i) == ']')
                        {
                            i++;
                            return array;
                        }
                        // A trailing comma in an array fails as well. In "[1,]" the ] reaches
                        // ParseNumber, finds no digits and throws.
                        Expect(s, ref i, ',');
                    }
                case '"':
                    // The returned string becomes a String value through the implicit operator.
                    return ParseString(s, ref i);
                case 't':
                    return ParseWord(s, ref i, "true", new JSONValue(true));
                case 'f':
                    return ParseWord(s, ref i, "false", new JSONValue(false));
                case 'n':
                    return ParseWord(s, ref i, "null", new JSONValue(JSONValueType.Null));
                default:
                    // Any other leading character is left to ParseNumber, which reports it as a
                    // bad number.
                    return ParseNumber(s, ref i);
            }
        }

        private static JSONValue ParseWord(string s, ref int i, string word, JSONValue value)
        {
            // The word must appear exactly at the cursor. Text after it, as in "truex", is left
            // for the caller, which then fails at the x.
            if (string.CompareOrdinal(s, i, word, 0, word.Length) != 0)
            {
                throw new FormatException("Unexpected text at " + i);
            }
            i += word.Length;
            return value;
        }

        private static string ParseString(string s, ref int i)
        {
            var sb = new StringBuilder();
            // Entered with the cursor on the opening quote, which is skipped here.
            i++;
            while (true)
            {
                if (i >= s.Length)
                {
                    throw new FormatException("Unterminated string");
                }
                char c = s[i++];
                if (c == '"')
                {
                    return sb.ToString();
                }
                if (c != '\\')
                {
                    // Raw control characters inside a string are accepted as they are.
                    sb.Append(c);
                    continue;
                }
                if (i >= s.Length)
                {
                    throw new FormatException("Unterminated string");
                }
                c = s[i++];
                switch (c)
                {
                    case '"': case '\\': case '/': sb.Append(c); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        int code;
                        // Exactly four hex digits must follow, and no sign is allowed. A surrogate
                        // pair written as two escapes comes out as the two UTF-16 halves.
                        if (i + 4 > s.Length || !int.TryParse(s.Substring(i, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                        {
                            throw new FormatException("Bad \\u escape at " + i);
                        }
                        sb.Append((char)code);
                        i += 4;
                        break;
                    default:
                        throw new FormatException("Bad escape at " + i);
                }
            }
        }

        /// <summary>
        /// A whole number that fits a long becomes Long, any other number Number.
        /// </summary>
        private static JSONValue ParseNumber(string s, ref int i)
        {
            // Accepts an optional minus, digits, an optional fraction and an optional exponent.
            // Leading zeros are accepted, so "007" gives Long 7.
            int start = i;
            if (s[i] == '-')
            {
                i++;
            }
            int digits = SkipDigits(s, ref i);
            bool whole = true;
            if (i < s.Length && s[i] == '.')
            {
                i++;
                whole = false;
                if (SkipDigits(s, ref i) == 0)
                {
                    // A dot or exponent with no digits after it sets digits to zero, so "1." and
                    // "1e" are rejected. An integer part is required too, so ".5" fails.
                    digits = 0;
                }
            }
            if (i < s.Length && (s[i] == 'e' || s[i] == 'E'))
            {
                i++;
                whole = false;
                if (i < s.Length && (s[i] == '+' || s[i] == '-'))
                {
                    i++;
                }
                if (SkipDigits(s, ref i) == 0)
                {
                    digits = 0;
                }
            }
            if (digits == 0)
            {
                throw new FormatException("Bad number at " + start);
            }
            string text = s.Substring(start, i - start);
            long l;
            // A whole number too large for long, such as "9223372036854775808", falls through to a
            // Number.
            if (whole && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
            {
                return new JSONValue(l);
            }
            // Any fraction or exponent gives a Number, so "1e3" is Number 1000, which Long still
            // reads as 1000.
            return new JSONValue(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        private static int SkipDigits(string s, ref int i)
        {
            int start = i;
            while (i < s.Length && s[i] >= '0' && s[i] <= '9')
            {
                i++;
            }
            return i - start;
        }
    }
}

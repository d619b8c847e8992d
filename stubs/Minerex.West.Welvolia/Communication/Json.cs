// Stand-in for the maker's framework JSON helper (JSON.JsonDecode / JsonEncode): objects as Hashtable, arrays as
// ArrayList, numbers as double, dates in the "\/Date(ms)\/" form as UTC DateTime.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Minerex.West.Welvolia.Communication
{
    public static class JSON
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly Regex DateForm = new Regex(@"^/Date\((-?\d+)([+-]\d{4})?\)/$");

        public static object JsonDecode(string json)
        {
            if (json == null) return null;
            int i = 0;
            object value = Parse(json, ref i);
            Skip(json, ref i);
            if (i != json.Length) throw new FormatException("Unexpected text after JSON value at " + i + ".");
            return value;
        }

        public static string JsonEncode(object value)
        {
            var sb = new StringBuilder();
            Encode(value, sb);
            return sb.ToString();
        }

        private static void Skip(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

        private static object Parse(string s, ref int i)
        {
            Skip(s, ref i);
            if (i >= s.Length) throw new FormatException("Unexpected end of JSON.");
            char c = s[i];
            if (c == '{')
            {
                var table = new Hashtable();
                i++; Skip(s, ref i);
                if (s[i] == '}') { i++; return table; }
                for (;;)
                {
                    Skip(s, ref i);
                    string key = ParseString(s, ref i);
                    Skip(s, ref i); Expect(s, ref i, ':');
                    table[key] = Parse(s, ref i);
                    Skip(s, ref i);
                    if (s[i] == ',') { i++; continue; }
                    Expect(s, ref i, '}');
                    return table;
                }
            }
            if (c == '[')
            {
                var list = new ArrayList();
                i++; Skip(s, ref i);
                if (s[i] == ']') { i++; return list; }
                for (;;)
                {
                    list.Add(Parse(s, ref i));
                    Skip(s, ref i);
                    if (s[i] == ',') { i++; continue; }
                    Expect(s, ref i, ']');
                    return list;
                }
            }
            if (c == '"')
            {
                string text = ParseString(s, ref i);
                Match m = DateForm.Match(text);
                return m.Success ? (object)Epoch.AddMilliseconds(long.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)) : text;
            }
            if (string.CompareOrdinal(s, i, "true", 0, 4) == 0) { i += 4; return true; }
            if (string.CompareOrdinal(s, i, "false", 0, 5) == 0) { i += 5; return false; }
            if (string.CompareOrdinal(s, i, "null", 0, 4) == 0) { i += 4; return null; }
            int start = i;
            while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
            if (start == i) throw new FormatException("Unexpected character '" + c + "' at " + i + ".");
            return double.Parse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static void Expect(string s, ref int i, char c)
        {
            if (i >= s.Length || s[i] != c) throw new FormatException("Expected '" + c + "' at " + i + ".");
            i++;
        }

        private static string ParseString(string s, ref int i)
        {
            Expect(s, ref i, '"');
            var sb = new StringBuilder();
            while (s[i] != '"')
            {
                char c = s[i++];
                if (c != '\\') { sb.Append(c); continue; }
                c = s[i++];
                switch (c)
                {
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u': sb.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
                    default: sb.Append(c); break;
                }
            }
            i++;
            return sb.ToString();
        }

        private static void Encode(object value, StringBuilder sb)
        {
            if (value == null) sb.Append("null");
            else if (value is string) EncodeString((string)value, sb);
            else if (value is bool) sb.Append((bool)value ? "true" : "false");
            else if (value is DateTime)
            {
                var d = (DateTime)value;
                long ms = d == DateTime.MinValue || d == DateTime.MaxValue
                    ? (long)(d - Epoch).TotalMilliseconds
                    : (long)(d.ToUniversalTime() - Epoch).TotalMilliseconds;
                sb.Append("\"\\/Date(").Append(ms.ToString(CultureInfo.InvariantCulture)).Append(")\\/\"");
            }
            else if (value is IDictionary)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry e in (IDictionary)value)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    EncodeString(Convert.ToString(e.Key, CultureInfo.InvariantCulture), sb);
                    sb.Append(':');
                    Encode(e.Value, sb);
                }
                sb.Append('}');
            }
            else if (value is IEnumerable)
            {
                sb.Append('[');
                bool first = true;
                foreach (object o in (IEnumerable)value)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Encode(o, sb);
                }
                sb.Append(']');
            }
            else if (value is IConvertible) sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            else EncodeString(value.ToString(), sb);
        }

        private static void EncodeString(string s, StringBuilder sb)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}

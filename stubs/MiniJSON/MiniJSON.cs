// Stands in for the MiniJSON plug-in class (jsonEncode / jsonDecode over Hashtable and ArrayList).
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public class MiniJSON
{
    /// <summary>
    /// Parses JSON text: objects become Hashtable, arrays ArrayList, numbers double, true/false
    /// bool, null null. Returns null when the text is not valid JSON.
    /// </summary>
    public static object jsonDecode(string json)
    {
        if (json == null)
        {
            return null;
        }
        int index = 0;
        bool ok = true;
        object value = ParseValue(json, ref index, ref ok);
        SkipWhite(json, ref index);
        return ok && index == json.Length ? value : null;
    }

    /// <summary>
    /// Writes a value as JSON text: dictionaries as objects, other collections as arrays, strings,
    /// numbers, bool and null. Returns null for a value it cannot write.
    /// </summary>
    public static string jsonEncode(object json)
    {
        StringBuilder builder = new StringBuilder();
        return WriteValue(json, builder) ? builder.ToString() : null;
    }

    private static void SkipWhite(string json, ref int index)
    {
        while (index < json.Length && char.IsWhiteSpace(json[index]))
        {
            index++;
        }
    }

    private static object ParseValue(string json, ref int index, ref bool ok)
    {
        SkipWhite(json, ref index);
        if (index >= json.Length)
        {
            ok = false;
            return null;
        }
        char c = json[index];
        if (c == '{')
        {
            return ParseObject(json, ref index, ref ok);
        }
        if (c == '[')
        {
            return ParseArray(json, ref index, ref ok);
        }
        if (c == '"')
        {
            return ParseString(json, ref index, ref ok);
        }
        if (c == '-' || char.IsDigit(c))
        {
            return ParseNumber(json, ref index, ref ok);
        }
        foreach (string word in new[] { "true", "false", "null" })
        {
            if (string.CompareOrdinal(json, index, word, 0, word.Length) == 0)
            {
                index += word.Length;
                return word == "null" ? null : (object)(word == "true");
            }
        }
        ok = false;
        return null;
    }

    private static Hashtable ParseObject(string json, ref int index, ref bool ok)
    {
        Hashtable table = new Hashtable();
        index++;
        SkipWhite(json, ref index);
        if (index < json.Length && json[index] == '}')
        {
            index++;
            return table;
        }
        while (ok)
        {
            SkipWhite(json, ref index);
            if (index >= json.Length || json[index] != '"')
            {
                break;
            }
            string key = ParseString(json, ref index, ref ok);
            SkipWhite(json, ref index);
            if (!ok || index >= json.Length || json[index] != ':')
            {
                break;
            }
            index++;
            table[key] = ParseValue(json, ref index, ref ok);
            SkipWhite(json, ref index);
            if (index < json.Length && json[index] == ',')
            {
                index++;
            }
            else if (index < json.Length && json[index] == '}')
            {
                index++;
                return table;
            }
            else
            {
                break;
            }
        }
        ok = false;
        return null;
    }

    private static ArrayList ParseArray(string json, ref int index, ref bool ok)
    {
        ArrayList list = new ArrayList();
        index++;
        SkipWhite(json, ref index);
        if (index < json.Length && json[index] == ']')
        {
            index++;
            return list;
        }
        while (ok)
        {
            list.Add(ParseValue(json, ref index, ref ok));
            SkipWhite(json, ref index);
            if (index < json.Length && json[index] == ',')
            {
                index++;
            }
            else if (index < json.Length && json[index] == ']')
            {
                index++;
                return list;
            }
            else
            {
                break;
            }
        }
        ok = false;
        return null;
    }

    private static string ParseString(string json, ref int index, ref bool ok)
    {
        StringBuilder s = new StringBuilder();
        index++;
        while (index < json.Length)
        {
            char c = json[index++];
            if (c == '"')
            {
                return s.ToString();
            }
            if (c != '\\')
            {
                s.Append(c);
                continue;
            }
            if (index >= json.Length)
            {
                break;
            }
            c = json[index++];
            switch (c)
            {
                case 'b': s.Append('\b'); break;
                case 'f': s.Append('\f'); break;
                case 'n': s.Append('\n'); break;
                case 'r': s.Append('\r'); break;
                case 't': s.Append('\t'); break;
                case 'u':
                    int code;
                    if (index + 4 > json.Length || !int.TryParse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                    {
                        ok = false;
                        return null;
                    }
                    s.Append((char)code);
                    index += 4;
                    break;
                default: s.Append(c); break;
            }
        }
        ok = false;
        return null;
    }

    private static object ParseNumber(string json, ref int index, ref bool ok)
    {
        int start = index;
        while (index < json.Length && "0123456789+-.eE".IndexOf(json[index]) >= 0)
        {
            index++;
        }
        double number;
        if (!double.TryParse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            ok = false;
            return null;
        }
        return number;
    }

    private static bool WriteValue(object value, StringBuilder builder)
    {
        if (value == null)
        {
            builder.Append("null");
        }
        else if (value is string || value is char)
        {
            WriteString(value.ToString(), builder);
        }
        else if (value is bool)
        {
            builder.Append((bool)value ? "true" : "false");
        }
        else if (value is IDictionary)
        {
            IDictionary table = (IDictionary)value;
            builder.Append('{');
            bool first = true;
            foreach (DictionaryEntry entry in table)
            {
                if (!first)
                {
                    builder.Append(',');
                }
                first = false;
                WriteString(entry.Key.ToString(), builder);
                builder.Append(':');
                if (!WriteValue(entry.Value, builder))
                {
                    return false;
                }
            }
            builder.Append('}');
        }
        else if (value is IEnumerable)
        {
            builder.Append('[');
            bool first = true;
            foreach (object item in (IEnumerable)value)
            {
                if (!first)
                {
                    builder.Append(',');
                }
                first = false;
                if (!WriteValue(item, builder))
                {
                    return false;
                }
            }
            builder.Append(']');
        }
        else if (value is IConvertible && ((IConvertible)value).GetTypeCode() >= TypeCode.SByte && ((IConvertible)value).GetTypeCode() <= TypeCode.Decimal)
        {
            builder.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
        }
        else
        {
            return false;
        }
        return true;
    }

    private static void WriteString(string s, StringBuilder builder)
    {
        builder.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': builder.Append("\\\""); break;
                case '\\': builder.Append("\\\\"); break;
                case '\b': builder.Append("\\b"); break;
                case '\f': builder.Append("\\f"); break;
                case '\n': builder.Append("\\n"); break;
                case '\r': builder.Append("\\r"); break;
                case '\t': builder.Append("\\t"); break;
                default:
                    if (c < ' ')
                    {
                        builder.Append("\\u").Append(((int)c).ToString("x4"));
                    }
                    else
                    {
                        builder.Append(c);
                    }
                    break;
            }
        }
        builder.Append('"');
    }
}

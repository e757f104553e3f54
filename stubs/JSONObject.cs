// Stand-in for the JSONObject library: parses, reads and prints JSON as the scripts and the server stand-in use it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    public enum Type
    {
        NULL,
        STRING,
        NUMBER,
        OBJECT,
        ARRAY,
        BOOL
    }

    public Type type = Type.NULL;
    // An object's values in key order, or an array's items; null for any other value.
    public List<JSONObject> list;
    // An object's keys, in order; null for any other value.
    public List<string> keys;
    public string str;
    double number;
    bool boolean;

    // An empty value of the given type (OBJECT and ARRAY start empty).
    public JSONObject(Type type)
    {
        this.type = type;
        if (type == Type.OBJECT || type == Type.ARRAY)
        {
            list = new List<JSONObject>();
        }
        if (type == Type.OBJECT)
        {
            keys = new List<string>();
        }
    }

    // Parses JSON text; empty or malformed text gives a NULL value.
    public JSONObject(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return;
        }
        try
        {
            JSONObject parsed = new Parser(text).ParseAll();
            type = parsed.type;
            list = parsed.list;
            keys = parsed.keys;
            str = parsed.str;
            number = parsed.number;
            boolean = parsed.boolean;
        }
        catch (FormatException)
        {
            type = Type.NULL;
        }
    }

    public float n
    {
        get { return (float)number; }
    }

    public bool IsNumber
    {
        get { return type == Type.NUMBER; }
    }

    public bool IsArray
    {
        get { return type == Type.ARRAY; }
    }

    public int Count
    {
        get { return list == null ? 0 : list.Count; }
    }

    public static implicit operator bool(JSONObject o)
    {
        return !ReferenceEquals(o, null);
    }

    public JSONObject GetField(string key)
    {
        if (type != Type.OBJECT)
        {
            return null;
        }
        int i = keys.IndexOf(key);
        return i < 0 ? null : list[i];
    }

    // Adds or replaces a field; a NULL value becomes an empty object first.
    public void SetField(string key, JSONObject value)
    {
        if (type == Type.NULL)
        {
            type = Type.OBJECT;
            list = new List<JSONObject>();
            keys = new List<string>();
        }
        if (type != Type.OBJECT)
        {
            throw new InvalidOperationException("SetField on a JSON " + type);
        }
        if (ReferenceEquals(value, null))
        {
            value = new JSONObject(Type.NULL);
        }
        int i = keys.IndexOf(key);
        if (i < 0)
        {
            keys.Add(key);
            list.Add(value);
        }
        else
        {
            list[i] = value;
        }
    }

    // A string value as its raw text; anything else as compact JSON.
    public override string ToString()
    {
        // Here a STRING value gives its bare text, without the surrounding quotes and escapes that
        // the JSONObject library's ToString adds to a string value, so the same value prints
        // differently here than it does with the library.
        if (type == Type.STRING)
        {
            return str;
        }
        StringBuilder sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    static JSONObject Number(double value)
    {
        JSONObject o = new JSONObject(Type.NUMBER);
        o.number = value;
        return o;
    }

    static JSONObject Bool(bool value)
    {
        JSONObject o = new JSONObject(Type.BOOL);
        o.boolean = value;
        return o;
    }

    static JSONObject Text(string value)
    {
        if (value == null)
        {
            return new JSONObject(Type.NULL);
        }
        JSONObject o = new JSONObject(Type.STRING);
        o.str = value;
        return o;
    }

    void Write(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING:
                Quote(sb, str);
                break;
            case Type.NUMBER:
                if (number == Math.Floor(number) && Math.Abs(number) < 1e15)
                {
                    sb.Append(((long)number).ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    sb.Append(number.ToString("R", CultureInfo.InvariantCulture));
                }
                break;
            case Type.BOOL:
                sb.Append(boolean ? "true" : "false");
                break;
            case Type.OBJECT:
                sb.Append('{');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0)
                    {
                        sb.Append(',');
                    }
                    Quote(sb, keys[i]);
                    sb.Append(':');
                    list[i].Write(sb);
                }
                sb.Append('}');
                break;
            case Type.ARRAY:
                sb.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0)
                    {
                        sb.Append(',');
                    }
                    list[i].Write(sb);
                }
                sb.Append(']');
                break;
            default:
                sb.Append("null");
                break;
        }
    }

    static void Quote(StringBuilder sb, string s)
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
                case '\b': sb.Append("\\b"); break;
                case '\f': sb.Append("\\f"); break;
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
        sb.Append('"');
    }

    // Recursive-descent reader; throws FormatException on bad text.
    class Parser
    {
        readonly string s;
        int pos;

        public Parser(string s)
        {
            this.s = s;
        }

        public JSONObject ParseAll()
        {
            JSONObject v = Value();
            Skip();
            if (pos != s.Length)
            {
                throw new FormatException("JSON: text after the value at " + pos);
            }
            return v;
        }

        JSONObject Value()
        {
            Skip();
            if (pos >= s.Length)
            {
                throw new FormatException("JSON: unexpected end");
            }
            char c = s[pos];
            if (c == '{')
            {
                pos++;
                JSONObject o = new JSONObject(Type.OBJECT);
                Skip();
                if (Peek() == '}')
                {
                    pos++;
                    return o;
                }
                while (true)
                {
                    Skip();
                    if (Peek() != '"')
                    {
                        throw new FormatException("JSON: key expected at " + pos);
                    }
                    string key = String();
                    Skip();
                    Expect(':');
                    o.keys.Add(key);
                    o.list.Add(Value());
                    Skip();
                    if (Peek() == ',')
                    {
                        pos++;
                        continue;
                    }
                    Expect('}');
                    return o;
                }
            }
            if (c == '[')
            {
                pos++;
                JSONObject a = new JSONObject(Type.ARRAY);
                Skip();
                if (Peek() == ']')
                {
                    pos++;
                    return a;
                }
                while (true)
                {
                    a.list.Add(Value());
                    Skip();
                    if (Peek() == ',')
                    {
                        pos++;
                        continue;
                    }
                    Expect(']');
                    return a;
                }
            }
            if (c == '"')
            {
                return Text(String());
            }
            if (Word("true"))
            {
                return Bool(true);
            }
            if (Word("false"))
            {
                return Bool(false);
            }
            if (Word("null"))
            {
                return new JSONObject(Type.NULL);
            }
            int start = pos;
            while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0)
            {
                pos++;
            }
            double d;
            if (pos == start || !double.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                throw new FormatException("JSON: bad value at " + start);
            }
            return Number(d);
        }

        string String()
        {
            pos++;
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                if (pos >= s.Length)
                {
                    throw new FormatException("JSON: unterminated string");
                }
                char c = s[pos++];
                if (c == '"')
                {
                    return sb.ToString();
                }
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (pos >= s.Length)
                {
                    throw new FormatException("JSON: unterminated string");
                }
                char e = s[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > s.Length)
                        {
                            throw new FormatException("JSON: bad escape");
                        }
                        sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
        }

        bool Word(string w)
        {
            if (string.CompareOrdinal(s, pos, w, 0, w.Length) == 0)
            {
                pos += w.Length;
                return true;
            }
            return false;
        }

        char Peek()
        {
            return pos < s.Length ? s[pos] : '\0';
        }

        void Expect(char c)
        {
            if (Peek() != c)
            {
                throw new FormatException("JSON: '" + c + "' expected at " + pos);
            }
            pos++;
        }

        void Skip()
        {
            while (pos < s.Length && (char.IsWhiteSpace(s[pos]) || s[pos] == '\uFEFF'))
            {
                pos++;
            }
        }
    }
}

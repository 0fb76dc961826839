// Stand-in for the JSONObject asset (a JSON tree class for Unity): parses JSON text into typed nodes
// (objects keep their keys and values side by side in keys and list) and prints a node back as JSON.
// Text that is not valid JSON gives a NULL node.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    /// <summary>
    /// Numbers take two types here, INT for text that fits an int (kept in iVal) and DECIMAL for
    /// the rest. The JSONObject asset instead has a single NUMBER type with a useInt flag and a
    /// long i.
    /// </summary>
    public enum Type { NULL, STRING, DECIMAL, INT, BOOL, OBJECT, ARRAY }

    public Type type = Type.NULL;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public double n;
    public int iVal;
    public bool b;

    public JSONObject(string text)
    {
        int i = 0;
        try
        {
            Read(text, ref i);
            Space(text, ref i);
            if (i != text.Length) throw new FormatException();
        }
        catch (Exception)
        {
            type = Type.NULL; list.Clear(); keys.Clear(); str = null;
        }
    }

    JSONObject(string text, ref int i) { Read(text, ref i); }

    public bool HasField(string name) { return type == Type.OBJECT && keys.Contains(name); }

    public JSONObject this[string name]
    {
        get { int index = type == Type.OBJECT ? keys.IndexOf(name) : -1; return index < 0 ? null : list[index]; }
    }

    void Read(string s, ref int i)
    {
        Space(s, ref i);
        char c = s[i];
        if (c == '{' || c == '[')
        {
            type = c == '{' ? Type.OBJECT : Type.ARRAY;
            char end = c == '{' ? '}' : ']';
            i++;
            Space(s, ref i);
            if (s[i] == end) { i++; return; }
            do
            {
                if (type == Type.OBJECT)
                {
                    Space(s, ref i);
                    keys.Add(ReadString(s, ref i));
                    Space(s, ref i);
                    if (s[i++] != ':') throw new FormatException();
                }
                list.Add(new JSONObject(s, ref i));
                Space(s, ref i);
            } while (s[i++] == ',');
            if (s[i - 1] != end) throw new FormatException();
        }
        else if (c == '"')
        {
            type = Type.STRING;
            str = ReadString(s, ref i);
        }
        else
        {
            int start = i;
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.')) i++;
            string word = s.Substring(start, i - start);
            if (word == "true" || word == "false") { type = Type.BOOL; b = word == "true"; }
            else if (word == "null") type = Type.NULL;
            else if (int.TryParse(word, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out iVal)) { type = Type.INT; n = iVal; }
            else { n = double.Parse(word, NumberStyles.Float, CultureInfo.InvariantCulture); type = Type.DECIMAL; }
        }
    }

    static void Space(string s, ref int i)
    {
        while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
    }

    static string ReadString(string s, ref int i)
    {
        if (s[i++] != '"') throw new FormatException();
        var sb = new StringBuilder();
        for (char c; (c = s[i++]) != '"';)
        {
            if (c != '\\') { sb.Append(c); continue; }
            c = s[i++];
            switch (c)
            {
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
                default: sb.Append(c); break;
            }
        }
        return sb.ToString();
    }

    /// <summary>The node as compact JSON text (a number gives its digits).</summary>
    public override string ToString()
    {
        var sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    void Write(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING: Quote(sb, str); break;
            case Type.INT: sb.Append(iVal.ToString(CultureInfo.InvariantCulture)); break;
            case Type.DECIMAL: sb.Append(n.ToString("R", CultureInfo.InvariantCulture)); break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            case Type.OBJECT:
            case Type.ARRAY:
                sb.Append(type == Type.OBJECT ? '{' : '[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    if (type == Type.OBJECT) { Quote(sb, keys[i]); sb.Append(':'); }
                    list[i].Write(sb);
                }
                sb.Append(type == Type.OBJECT ? '}' : ']');
                break;
            default: sb.Append("null"); break;
        }
    }

    static void Quote(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            if (c == '"' || c == '\\') sb.Append('\\').Append(c);
            else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
            else sb.Append(c);
        }
        sb.Append('"');
    }
}

// Stand-in for SimpleJSON (the single-file JSON node library Unity projects carry): nodes read and
// written by key, values kept as text and read as bool/int/float, a missing key created when it is
// first assigned, and JSON text parsed and written. Only what the scripts reach through JSONSaveFile.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        /// <summary>The child under a key; a leaf has none.</summary>
        public virtual JSONNode this[string aKey] { get { return null; } set { } }

        public virtual string Value { get { return string.Empty; } set { } }

        public virtual int AsInt
        {
            get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual float AsFloat
        {
            get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual bool AsBool
        {
            get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); }
            set { Value = value ? "true" : "false"; }
        }

        public static implicit operator JSONNode(string s) { return new JSONData(s); }

        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

        internal abstract void WriteTo(StringBuilder sb);

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        internal static void WriteString(StringBuilder sb, string s)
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
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        /// <summary>Parses JSON text: objects, strings, numbers, true, false and null.</summary>
        public static JSONNode Parse(string aJSON)
        {
            int pos = 0;
            JSONNode node = ParseValue(aJSON, ref pos);
            SkipSpace(aJSON, ref pos);
            if (pos != aJSON.Length) throw new FormatException("JSON: unexpected text at " + pos);
            return node;
        }

        static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
        }

        static JSONNode ParseValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length) throw new FormatException("JSON: unexpected end");
            char c = s[pos];
            if (c == '{')
            {
                JSONClass obj = new JSONClass();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
                while (true)
                {
                    SkipSpace(s, ref pos);
                    string key = ParseString(s, ref pos);
                    SkipSpace(s, ref pos);
                    Expect(s, ref pos, ':');
                    obj.m_Dict[key] = ParseValue(s, ref pos);
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, '}');
                    return obj;
                }
            }
            if (c == '"') return new JSONData(ParseString(s, ref pos));
            // Anything not opened by '{' or '"' is read as a bare word up to the next delimiter,
            // so a '[' array is rejected by the FormatException below; SimpleJSON itself parses
            // JSON arrays into array nodes, and this stub has no class for them.
            int start = pos;
            while (pos < s.Length && s[pos] != ',' && s[pos] != '}' && s[pos] != ']' && !char.IsWhiteSpace(s[pos])) pos++;
            string word = s.Substring(start, pos - start);
            if (word == "null") return new JSONData(null);
            double number;
            if (word == "true" || word == "false" || double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return new JSONData(word, true);
            throw new FormatException("JSON: unexpected '" + word + "' at " + start);
        }

        static void Expect(string s, ref int pos, char c)
        {
            if (pos >= s.Length || s[pos] != c) throw new FormatException("JSON: expected '" + c + "' at " + pos);
            pos++;
        }

        static string ParseString(string s, ref int pos)
        {
            Expect(s, ref pos, '"');
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                if (pos >= s.Length) throw new FormatException("JSON: unterminated string");
                char c = s[pos++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (pos >= s.Length) throw new FormatException("JSON: unterminated string");
                char e = s[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > s.Length) throw new FormatException("JSON: bad escape");
                        sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber));
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
        }
    }

    /// <summary>A JSON object: its children by key, in m_Dict.</summary>
    public class JSONClass : JSONNode
    {
        public Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        /// <summary>A missing key reads as an empty node that joins this object when a value is assigned to it.</summary>
        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                if (m_Dict.TryGetValue(aKey, out node)) return node;
                return new JSONLazyCreator(this, aKey);
            }
            set { m_Dict[aKey] = value; }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, JSONNode> pair in m_Dict)
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, pair.Key);
                sb.Append(':');
                if (pair.Value == null) sb.Append("null");
                else pair.Value.WriteTo(sb);
            }
            sb.Append('}');
        }
    }

    /// <summary>A leaf value, kept as its text; a number or bool is written without quotes.</summary>
    public class JSONData : JSONNode
    {
        string m_Data;
        bool m_Bare;

        public JSONData(string aData) { m_Data = aData; }

        internal JSONData(string aData, bool bare) { m_Data = aData; m_Bare = bare; }

        public override string Value { get { return m_Data; } set { m_Data = value; m_Bare = false; } }

        public override int AsInt { get { return base.AsInt; } set { base.AsInt = value; m_Bare = true; } }

        public override float AsFloat { get { return base.AsFloat; } set { base.AsFloat = value; m_Bare = true; } }

        public override bool AsBool { get { return base.AsBool; } set { base.AsBool = value; m_Bare = true; } }

        internal override void WriteTo(StringBuilder sb)
        {
            if (m_Data == null) sb.Append("null");
            else if (m_Bare) sb.Append(m_Data);
            else WriteString(sb, m_Data);
        }
    }

    /// <summary>The node a missing key gives: empty to read; assigning a value adds it to its object.</summary>
    public class JSONLazyCreator : JSONNode
    {
        readonly JSONClass m_Parent;
        readonly string m_Key;

        public JSONLazyCreator(JSONClass parent, string key) { m_Parent = parent; m_Key = key; }

        JSONData Create()
        {
            JSONData node = new JSONData(string.Empty);
            m_Parent.m_Dict[m_Key] = node;
            return node;
        }

        public override string Value { get { return string.Empty; } set { Create().Value = value; } }

        public override int AsInt { get { return 0; } set { Create().AsInt = value; } }

        public override float AsFloat { get { return 0f; } set { Create().AsFloat = value; } }

        public override bool AsBool { get { return false; } set { Create().AsBool = value; } }

        internal override void WriteTo(StringBuilder sb) { sb.Append("null"); }
    }
}

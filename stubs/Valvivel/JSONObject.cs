// Stand-in for the JSONObject kit (Valvivel.JSON.JSONObject, a port of the JSONObject Unity asset): parsing handed on to System.Text.Json.
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace Valvivel.JSON
{
    public class JSONObject
    {
        public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL, BAKED }

        public Type type = Type.NULL;
        public List<JSONObject> list = new List<JSONObject>();
        public List<string> keys = new List<string>();
        string mValue;   // STRING: the text (unescaped); NUMBER/BOOL: the literal as written

        public JSONObject() { }

        // A text that does not parse (an empty reply, for one) gives an object of type NULL, as the asset does.
        public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
        {
            if (string.IsNullOrWhiteSpace(str)) return;
            try
            {
                // maxDepth, storeExcessLevels and strict never reach this parse, unlike in the
                // asset, whose parser uses them. System.Text.Json applies its own default depth
                // limit of 64, and text nested deeper throws a JsonException that leaves this
                // object NULL.
                using (JsonDocument doc = JsonDocument.Parse(str))
                    Fill(doc.RootElement);
            }
            catch (JsonException)
            {
                type = Type.NULL;
                list.Clear();
                keys.Clear();
            }
        }

        // The game passes Type.OBJECT where the asset takes maxDepth (csTimerCheckedUtill); it parses the same.
        public JSONObject(string str, Type maxDepthAsType, bool storeExcessLevels, bool strict) : this(str) { }

        public JSONObject(Dictionary<string, string> dic)
        {
            type = Type.OBJECT;
            foreach (KeyValuePair<string, string> kv in dic)
            {
                keys.Add(kv.Key);
                list.Add(new JSONObject { type = Type.STRING, mValue = kv.Value ?? "" });
            }
        }

        public static JSONObject Create(string val, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
        {
            return new JSONObject(val, maxDepth, storeExcessLevels, strict);
        }

        void Fill(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    type = Type.OBJECT;
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        JSONObject child = new JSONObject();
                        child.Fill(p.Value);
                        keys.Add(p.Name);
                        list.Add(child);
                    }
                    break;
                case JsonValueKind.Array:
                    type = Type.ARRAY;
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        JSONObject child = new JSONObject();
                        child.Fill(item);
                        list.Add(child);
                    }
                    break;
                case JsonValueKind.String: type = Type.STRING; mValue = e.GetString(); break;
                case JsonValueKind.Number: type = Type.NUMBER; mValue = e.GetRawText(); break;
                case JsonValueKind.True:
                case JsonValueKind.False: type = Type.BOOL; mValue = e.GetRawText(); break;
                default: type = Type.NULL; break;
            }
        }

        public int Count { get { return list.Count; } }

        public JSONObject this[int index] { get { return index >= 0 && index < list.Count ? list[index] : null; } }

        public JSONObject this[string index] { get { return GetField(index); } }

        public JSONObject GetField(string name)
        {
            if (type != Type.OBJECT) return null;
            int i = keys.IndexOf(name);
            return i < 0 ? null : list[i];
        }

        public bool HasField(string name) { return type == Type.OBJECT && keys.Contains(name); }

        public void AddField(string name, JSONObject obj)
        {
            if (type == Type.NULL) type = Type.OBJECT;
            keys.Add(name);
            list.Add(obj ?? new JSONObject());
        }

        // Scalar fields of an object, strings without quotes; nested objects and arrays are left out (null when not an object).
        public Dictionary<string, string> ToDictionary()
        {
            if (type != Type.OBJECT) return null;
            Dictionary<string, string> result = new Dictionary<string, string>();
            for (int i = 0; i < list.Count; i++)
            {
                JSONObject v = list[i];
                if (v != null && (v.type == Type.STRING || v.type == Type.NUMBER || v.type == Type.BOOL))
                    result[keys[i]] = v.mValue;
            }
            return result;
        }

        // JSON text; strings keep their quotes.
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        void Write(StringBuilder sb)
        {
            switch (type)
            {
                case Type.STRING: WriteString(sb, mValue); break;
                case Type.NUMBER:
                case Type.BOOL: sb.Append(mValue); break;
                case Type.OBJECT:
                    sb.Append('{');
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        WriteString(sb, keys[i]);
                        sb.Append(':');
                        list[i].Write(sb);
                    }
                    sb.Append('}');
                    break;
                case Type.ARRAY:
                    sb.Append('[');
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        list[i].Write(sb);
                    }
                    sb.Append(']');
                    break;
                default: sb.Append("null"); break;
            }
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c == '\n') sb.Append("\\n");
                else if (c == '\r') sb.Append("\\r");
                else if (c == '\t') sb.Append("\\t");
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            sb.Append('"');
        }
    }
}

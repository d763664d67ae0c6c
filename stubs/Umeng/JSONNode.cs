// Stand-in for the JSON node base of Umeng's SimpleJSON copy, whose JSON, JSONArray and JSONObject sit in src/Umeng
// (linked into this assembly: they override an internal member). Parse builds the nodes from System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Umeng
{
    public enum JSONNodeType { Array = 1, Object = 2, String = 3, NullValue = 5 }

    public abstract class JSONNode
    {
        public abstract JSONNodeType Tag { get; }
        public virtual bool IsArray => false;
        public virtual bool IsObject => false;
        public virtual JSONNode this[int aIndex] { get => null; set { } }
        public virtual JSONNode this[string aKey] { get => null; set { } }
        public virtual int Count => 0;
        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual JSONNode Remove(string aKey) => null;
        public virtual JSONNode Remove(int aIndex) => null;
        public virtual JSONNode Remove(JSONNode aNode) => aNode;
        public virtual IEnumerable<JSONNode> Children { get { yield break; } }
        internal virtual string ToString(string aIndent, string aPrefix) => ToString();
        public virtual void Serialize(BinaryWriter aWriter) { }

        /// <summary>
        /// Only backslash, quote, newline, return and tab are escaped; SimpleJSON also escapes
        /// backspace and form feed.
        /// </summary>
        public static string Escape(string aText)
        {
            var sb = new StringBuilder();
            foreach (char c in aText)
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default: sb.Append(c); break;
                }
            return sb.ToString();
        }

        public static JSONNode Parse(string aJSON) => From(JsonDocument.Parse(aJSON).RootElement);

        static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: var o = new JSONObject(); foreach (var p in e.EnumerateObject()) o.Add(p.Name, From(p.Value)); return o;
                case JsonValueKind.Array: var a = new JSONArray(); foreach (var v in e.EnumerateArray()) a.Add(null, From(v)); return a;
                case JsonValueKind.Null: return new JSONNull();
                case JsonValueKind.String: return new JSONString(e.GetString());
                // Numbers and true/false become strings of their raw text, so they print quoted;
                // SimpleJSON gives them number and boolean nodes.
                default: return new JSONString(e.GetRawText());
            }
        }
    }

    public class JSONString : JSONNode
    {
        readonly string value;
        public JSONString(string aData) { value = aData; }
        public override JSONNodeType Tag => JSONNodeType.String;
        public override string ToString() => "\"" + Escape(value) + "\"";
        public override void Serialize(BinaryWriter aWriter) { aWriter.Write((byte)JSONNodeType.String); aWriter.Write(value); }
    }

    public class JSONNull : JSONNode
    {
        public override JSONNodeType Tag => JSONNodeType.NullValue;
        public override string ToString() => "null";
        public override void Serialize(BinaryWriter aWriter) { aWriter.Write((byte)JSONNodeType.NullValue); }
    }

    /// <summary>What a read of a missing index or key gives; it holds where a later write would go.</summary>
    public class JSONLazyCreator : JSONNode
    {
        /// <summary>
        /// With no indexer or Add overridden, writes through it are dropped; SimpleJSON's creates
        /// and attaches the missing node.
        /// </summary>
        readonly JSONNode node; readonly string key;
        public JSONLazyCreator(JSONNode aNode) { node = aNode; }
        public JSONLazyCreator(JSONNode aNode, string aKey) { node = aNode; key = aKey; }
        public override JSONNodeType Tag => JSONNodeType.NullValue;
        public override string ToString() => "";
    }
}

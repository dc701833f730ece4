// Stand-in for LitJson, which no registry here serves: the few calls the game makes, handed to System.Text.Json.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LitJson
{
    public static class JsonMapper
    {
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType()); }

        /// <summary>
        /// System.Text.Json's defaults here skip public fields, which LitJson fills.
        /// </summary>
        public static T ToObject<T>(string json) { return JsonSerializer.Deserialize<T>(json); }

        public static JsonData ToObject(string json) { return new JsonData(JsonNode.Parse(json)); }
    }

    public class JsonData
    {
        readonly JsonNode m_Node;

        internal JsonData(JsonNode node) { m_Node = node; }

        public JsonData this[string key] { get { return new JsonData(m_Node[key]); } }

        public JsonData this[int index] { get { return new JsonData(m_Node[index]); } }

        public int Count { get { return m_Node is JsonArray ? m_Node.AsArray().Count : m_Node.AsObject().Count; } }

        public override string ToString() { return m_Node.ToString(); }
    }
}

// Replacement for SimpleJSON (the small JSON library the game builds request parameters and reads MIDI JSON with):
// JSONNode wraps a Newtonsoft.Json.Linq JToken and hands all the work to it.
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JToken token;

        JSONNode(JToken token) { this.token = token ?? JValue.CreateNull(); }

        public static JSONNode Parse(string json) { return new JSONNode(JToken.Parse(json)); }

        public JSONNode this[string key]
        {
            get { return new JSONNode(token is JObject o ? o[key] : null); }
            set { ((JObject)token)[key] = value?.token; }
        }

        public JSONNode this[int index]
        {
            get { return new JSONNode(token is JArray a && index >= 0 && index < a.Count ? a[index] : null); }
        }

        public int Count { get { return token is JContainer c ? c.Count : 0; } }

        /// <summary>A string's text, "" for null or a missing key, else the JSON of the value.</summary>
        public string Value
        {
            get
            {
                if (token.Type == JTokenType.String) return (string)token;
                if (token.Type == JTokenType.Null) return "";
                return token.ToString(Formatting.None);
            }
        }

        public double AsDouble { get { double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d); return d; } }
        public float AsFloat { get { return (float)AsDouble; } }
        public int AsInt { get { return (int)AsDouble; } }

        public static implicit operator JSONNode(string s) { return new JSONNode(new JValue(s)); }
        public static implicit operator string(JSONNode n) { return n?.Value; }

        public override string ToString() { return token.ToString(Formatting.None); }
    }

    public static class JSON
    {
        public static JSONNode Parse(string json) { return JSONNode.Parse(json); }
    }
}

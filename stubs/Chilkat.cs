// Stand-in for Chilkat's JsonObject, with only the members that SQDRInfo calls; the JSON work is
// handed on to Newtonsoft.Json.
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Chilkat
{
    public class JsonObject
    {
        private JObject json = new JObject();

        public int Size
        {
            get { return json.Count; }
        }

        /// <summary>
        /// Replaces the content with the parsed text; false, and no change, when it is not a JSON object.
        /// </summary>
        public bool Load(string text)
        {
            try
            {
                JObject parsed = JToken.Parse(text) as JObject;
                if (parsed == null)
                    return false;
                json = parsed;
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        public string Emit()
        {
            return json.ToString(Formatting.None);
        }

        /// <summary>
        /// The member named name when it is an object, else null.
        /// </summary>
        public JsonObject ObjectOf(string name)
        {
            JObject member = json[name] as JObject;
            if (member == null)
                return null;
            JsonObject result = new JsonObject();
            result.json = member;
            return result;
        }

        public string NameAt(int index)
        {
            return json.Properties().ElementAt(index).Name;
        }

        /// <summary>
        /// The value of the member at index: a string as it is, anything else as its JSON text.
        /// </summary>
        public string StringAt(int index)
        {
            JToken value = json.Properties().ElementAt(index).Value;
            if (value.Type == JTokenType.String)
                return (string)value;
            return value.ToString(Formatting.None);
        }
    }
}

// Stand-in for Facebook.MiniJSON.Json (the JSON reader shipped with the Facebook SDK): parses through Newtonsoft.Json into
// Dictionary<string, object>, List<object>, string, long, double, bool or null, as MiniJSON hands them back.
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON {
	public static class Json {
		public static object Deserialize(string json) {
			if (json == null) return null;
			var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
			return Plain(JToken.ReadFrom(reader));
		}

		static object Plain(JToken token) {
			switch (token.Type) {
				case JTokenType.Object:
					return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
				case JTokenType.Array:
					return token.Select(Plain).ToList();
				default:
					return ((JValue)token).Value;
			}
		}
	}
}

// Stand-in for PlayFab.Json.PlayFabSimpleJson (PlayFab client SDK's JSON helper), handing on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace PlayFab.Json {
	public static class PlayFabSimpleJson {
		public static T DeserializeObject<T>(string json) {
			return JsonConvert.DeserializeObject<T>(json);
		}
	}
}

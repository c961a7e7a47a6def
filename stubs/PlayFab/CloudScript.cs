// Part of the PlayFab stand-in (the game's PlayFab title): the title's cloud-script functions that the game calls through
// ExecuteCloudScript, over the stand-in's players and title settings. A function's answer is a string, a JSON object (whose
// ToString is its JSON, as in the SDK) or null.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PlayFab {
	internal static class CloudScript {
		class JsonResult {
			readonly JObject json;

			public JsonResult(JObject json) {
				this.json = json;
			}

			public override string ToString() {
				return json.ToString(Formatting.None);
			}
		}

		public static object Run(PlayerRecord me, string function, JObject args) {
			switch (function) {
				case "OnPlayfabConnect":
					// The title settings as strings (nested settings as their JSON text), with the player's id and the server time.
					var settings = new JObject();
					foreach (var p in PlayFabServer.Title().Properties())
						if (p.Name != "mainAds") settings[p.Name] = p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None);
					settings["PlayFabID"] = me.PlayFabId;
					settings["currentTime"] = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
					return new JsonResult(settings);
				case "GetMainAdByName":
					var ad = PlayFabServer.Title()["mainAds"][(string)args["name"]] as JObject;
					if (ad == null) throw new PlayFabException(PlayFabErrorCode.InvalidParams, "No main ad " + args["name"], "name");
					return new JsonResult(ad);
				case "SendMessageInbox2":
					string receiverId = (string)args["messReciverID"];
					var receiver = receiverId == me.PlayFabId ? me : PlayFabServer.Load(receiverId);
					PlayerData inbox;
					receiver.Data.TryGetValue("INBOX2", out inbox);
					receiver.Data["INBOX2"] = new PlayerData { Value = (inbox == null ? string.Empty : inbox.Value) + (string)args["mess"], Permission = "Public" };
					PlayFabServer.Save(receiver);
					return null;
				case "GetInbox":
					return me.Data.ContainsKey("INBOX2") ? me.Data["INBOX2"].Value : string.Empty;
				case "ClearInbox":
					me.Data["INBOX2"] = new PlayerData { Value = string.Empty, Permission = "Public" };
					return null;
				case "SendFirst":
					me.ServerData["SendFirst"] = args.ToString(Formatting.None);
					return null;
				case "UpdateStats":
					me.Statistics[(string)args["key"]] = (int)args["value"];
					return null;
				case "SendStats":
					me.ServerData["Stats"] = (string)args["statLine"];
					return null;
			}
			throw new PlayFabException(PlayFabErrorCode.CloudScriptNotFound, "No cloud-script function " + function);
		}
	}
}

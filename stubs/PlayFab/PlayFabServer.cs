// Part of the PlayFab stand-in (PlayFab client SDK and the game's PlayFab title): the title's server, in process. Players
// (accounts with their Facebook or custom id, display name, user data with permission, statistics, server-side data) are
// JSON files players/<PlayFabId>.json under PLAYFAB_DATA_DIR (default: a folder "playfab" in the current directory), read and
// written under a lock file, so several hosts on this machine share them. The title settings are title.json in that folder,
// or else PlayFab/title.json shipped beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PlayFab {
	internal class PlayerData {
		public string Value;
		public string Permission;
	}

	internal class PlayerRecord {
		public string PlayFabId;
		public string FacebookId;
		public string CustomId;
		public string DisplayName;
		public Dictionary<string, PlayerData> Data = new Dictionary<string, PlayerData>();
		public Dictionary<string, int> Statistics = new Dictionary<string, int>();
		public Dictionary<string, string> ServerData = new Dictionary<string, string>();
	}

	internal class PlayFabException : Exception {
		public readonly PlayFabError Error;

		public PlayFabException(PlayFabErrorCode code, string message, string detail = null) : base(message) {
			Error = new PlayFabError { HttpCode = code == PlayFabErrorCode.NotAuthenticated ? 401 : 400, Error = code, ErrorMessage = message };
			if (detail != null) Error.ErrorDetails = new Dictionary<string, List<string>> { { detail, new List<string> { message } } };
		}
	}

	internal static class PlayFabServer {
		// The player signed in by this process.
		public static string SignedIn;

		static string Folder {
			get {
				string dir = Environment.GetEnvironmentVariable("PLAYFAB_DATA_DIR");
				return string.IsNullOrEmpty(dir) ? Path.Combine(Directory.GetCurrentDirectory(), "playfab") : dir;
			}
		}

		static string PlayerFile(string id) {
			return Path.Combine(Folder, "players", id + ".json");
		}

		public static T Locked<T>(Func<T> work) {
			Directory.CreateDirectory(Path.Combine(Folder, "players"));
			FileStream lockFile = null;
			while (lockFile == null) {
				try { lockFile = new FileStream(Path.Combine(Folder, ".lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
				catch (IOException) { Thread.Sleep(5); }
			}
			using (lockFile) return work();
		}

		public static PlayerRecord Load(string id) {
			string file = PlayerFile(id ?? string.Empty);
			if (!File.Exists(file)) throw new PlayFabException(PlayFabErrorCode.AccountNotFound, "No player " + id);
			return JsonConvert.DeserializeObject<PlayerRecord>(File.ReadAllText(file));
		}

		public static PlayerRecord Me {
			get {
				if (SignedIn == null) throw new PlayFabException(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
				return Load(SignedIn);
			}
		}

		public static void Save(PlayerRecord player) {
			string file = PlayerFile(player.PlayFabId);
			File.WriteAllText(file + ".tmp", JsonConvert.SerializeObject(player, Formatting.Indented));
			File.Move(file + ".tmp", file, true);
		}

		public static IEnumerable<PlayerRecord> Players() {
			return Directory.GetFiles(Path.Combine(Folder, "players"), "*.json").Select(f => JsonConvert.DeserializeObject<PlayerRecord>(File.ReadAllText(f)));
		}

		public static PlayerRecord NewPlayer() {
			return new PlayerRecord { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() };
		}

		// The players whose Facebook users are friends of this player's Facebook user in the Facebook stand-in's users file.
		public static List<PlayerRecord> FacebookFriends(PlayerRecord player) {
			var user = Facebook.Unity.FacebookUsers.ById(player.FacebookId);
			if (user == null) return new List<PlayerRecord>();
			var ids = Facebook.Unity.FacebookUsers.FriendsOf(user).Select(f => f.id).ToList();
			return Players().Where(p => ids.Contains(p.FacebookId)).OrderBy(p => ids.IndexOf(p.FacebookId)).ToList();
		}

		public static JObject Title() {
			string file = Path.Combine(Folder, "title.json");
			if (!File.Exists(file)) file = Path.Combine(AppContext.BaseDirectory, "PlayFab", "title.json");
			return JObject.Parse(File.ReadAllText(file));
		}
	}
}

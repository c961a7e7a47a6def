// Part of the Facebook stand-in (Facebook SDK for Unity, sign-in and Graph): the users and their friends, read from a plain JSON
// file: FACEBOOK_USERS_FILE, or Facebook/users.json shipped beside the program. Each user is
// {"id", "name", "first_name", "friends": [ids], "app_link": the deferred app link of their install, if any}; friendship goes
// both ways. FACEBOOK_USER (an id or a first name) is who signs in on this machine. The PlayFab stand-in reads friends here too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Facebook.Unity {
	internal class FacebookUser {
		public string id;
		public string name;
		public string first_name;
		public List<string> friends = new List<string>();
		public string app_link;
	}

	internal static class FacebookUsers {
		const string TokenPrefix = "fb-token-";
		static List<FacebookUser> all;

		static List<FacebookUser> All {
			get {
				string file = Environment.GetEnvironmentVariable("FACEBOOK_USERS_FILE");
				if (string.IsNullOrEmpty(file)) file = Path.Combine(AppContext.BaseDirectory, "Facebook", "users.json");
				return all ?? (all = JsonConvert.DeserializeObject<List<FacebookUser>>(File.ReadAllText(file)));
			}
		}

		public static FacebookUser ById(string id) {
			return All.FirstOrDefault(u => u.id == id);
		}

		public static FacebookUser DeviceUser {
			get {
				string who = Environment.GetEnvironmentVariable("FACEBOOK_USER");
				if (string.IsNullOrEmpty(who)) return null;
				return All.FirstOrDefault(u => u.id == who || string.Equals(u.first_name, who, StringComparison.OrdinalIgnoreCase));
			}
		}

		public static IEnumerable<FacebookUser> FriendsOf(FacebookUser user) {
			return All.Where(f => f != user && (user.friends.Contains(f.id) || f.friends.Contains(user.id)));
		}

		public static string TokenOf(FacebookUser user) {
			return TokenPrefix + user.id;
		}

		public static FacebookUser ByToken(string token) {
			return token != null && token.StartsWith(TokenPrefix) ? ById(token.Substring(TokenPrefix.Length)) : null;
		}
	}
}

// Stand-in for Facebook.Unity.AccessToken (Facebook SDK for Unity): the signed-in user's token; null while nobody is signed in.
namespace Facebook.Unity {
	public class AccessToken {
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; internal set; }
	}
}

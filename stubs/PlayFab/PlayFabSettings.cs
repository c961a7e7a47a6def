// Stand-in for PlayFab.PlayFabSettings (PlayFab client SDK): the title id the game sets in PlayFabManager.Awake.
namespace PlayFab {
	public static class PlayFabSettings {
		public static string TitleId;
	}
}

// Stand-in for PlayFab.PlayFabError and PlayFab.PlayFabErrorCode (PlayFab client SDK): what an error callback receives.
// The codes are those the game tests and those the stand-in's server answers with.
using System.Collections.Generic;

namespace PlayFab {
	public enum PlayFabErrorCode {
		InvalidParams,
		InvalidUsername,
		AccountNotFound,
		AccountBanned,
		InvalidUsernameOrPassword,
		NotAuthenticated,
		CloudScriptNotFound
	}

	public class PlayFabError {
		public int HttpCode;
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public Dictionary<string, List<string>> ErrorDetails;
	}
}

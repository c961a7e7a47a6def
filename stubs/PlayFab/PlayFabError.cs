// Stand-in for PlayFab.PlayFabError and PlayFab.PlayFabErrorCode (PlayFab client SDK): what an error callback receives.
using System.Collections.Generic;

namespace PlayFab {
	public enum PlayFabErrorCode {
		ServiceUnavailable,
		InvalidParams,
		InvalidUsername,
		AccountNotFound,
		AccountBanned,
		InvalidUsernameOrPassword
	}

	public class PlayFabError {
		public int HttpCode;
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public Dictionary<string, List<string>> ErrorDetails;
	}
}

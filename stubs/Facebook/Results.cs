// Stand-in for the result interfaces of Facebook.Unity (Facebook SDK for Unity) that the game's callbacks read,
// and one result class that the stand-in hands to all of them.
using System.Collections.Generic;

namespace Facebook.Unity {
	public interface IResult {
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult {
	}

	public interface IGraphResult : IResult {
	}

	public interface IAppLinkResult : IResult {
		string Url { get; }
		string TargetUrl { get; }
	}

	public interface IAppInviteResult : IResult {
	}

	internal class FacebookResult : ILoginResult, IGraphResult, IAppLinkResult, IAppInviteResult {
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string Url { get; set; }
		public string TargetUrl { get; set; }
	}
}

// Stand-in for UnityEngine.Analytics.Analytics (Unity Analytics): CustomEvent records the event in Sent and logs it.
using System.Collections.Generic;

namespace UnityEngine.Analytics {
	public enum AnalyticsResult { Ok }

	public static class Analytics {
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Sent = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName) {
			return CustomEvent(customEventName, null);
		}

		/// <summary>
		/// Always gives Ok, unlike Unity, whose result also reports failures such as
		/// NotInitialized.
		/// </summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			Sent.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			Debug.Log("Analytics event: " + customEventName);
			return AnalyticsResult.Ok;
		}
	}
}

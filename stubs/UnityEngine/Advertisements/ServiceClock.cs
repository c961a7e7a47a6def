// Part of the ads and billing stand-ins (Chartboost, Unity Ads, Unity IAP): their answers come later, on the player loop,
// after a while of game time, from a coroutine on a persistent object of their own, as the SDKs answer from the device.
using System;
using System.Collections;

namespace UnityEngine.Advertisements {
	internal class ServiceClock : MonoBehaviour {
		static ServiceClock clock;

		public static void After(float seconds, Action answer) {
			if (clock == null) {
				var go = new GameObject("ServiceClock");
				DontDestroyOnLoad(go);
				clock = go.AddComponent<ServiceClock>();
			}
			clock.StartCoroutine(Answer(seconds, answer));
		}

		static IEnumerator Answer(float seconds, Action answer) {
			yield return new WaitForSecondsRealtime(seconds);
			answer();
		}
	}
}

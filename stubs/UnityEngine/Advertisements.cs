// Stands in for Unity Ads (UnityEngine.Advertisements): supported and initialised; an interstitial Show
// logs the interstitial, a rewarded Show (one with a result callback) answers Finished at once
// (or the result a test chose).
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult {
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {
		public static bool isSupported { get { return true; } }
		public static bool isShowing { get { return false; } }
		public static ShowResult rewardedResult = ShowResult.Finished;   // a test may choose another

		public static void Initialize(string appId, bool testMode = false) {
			Debug.Log("Advertisement initialised: " + appId + (testMode ? " (test mode)" : ""));
		}

		public static void Show(string zoneId = null, ShowOptions options = null) {
			if (options != null && options.resultCallback != null) options.resultCallback(rewardedResult);
			else Debug.Log("Advertisement: interstitial shown" + (zoneId == null ? "" : " (" + zoneId + ")"));
		}
	}
}

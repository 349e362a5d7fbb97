using mercApp.models;
using System.Collections.Generic;

namespace mercApp.core.actions {
	public class GetVideoCoins : AbstractUpdate<DefaultResult> {
		public GetVideoCoins(string videoToken) : base("getVideoCoins") {
			AddField("videoToken", videoToken);
		}

		protected override void OnSuccess(DefaultResult result) {
			#if UNITY_5 || UNITY_5_3_OR_NEWER
			UnityEngine.Analytics.Analytics.CustomEvent("rewardedVideoAds", new Dictionary<string, object> {
				{ "userID", Models.user.userID }
			});
			#endif
		}
	}
}

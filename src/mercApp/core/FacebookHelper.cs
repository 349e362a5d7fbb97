/*
 * Wraps the Facebook SDK. Init and OnResume start the SDK or report an app activation.
 * GetAccessToken first initializes the SDK if needed and then retries itself; after that it either
 * reuses a logged-in user's token or asks for a login with read permissions.
 */
using System;
using Facebook.Unity;

namespace mercApp.core {

	/// <summary>
	/// Facebook sign-in: GetAccessToken hands the callback the user's token, or null when the
	/// login is cancelled or fails.
	/// </summary>
	public static class FacebookHelper {
		private static readonly string[] PERMISSIONS = { "public_profile", "email" };

		public static void Init() {
			if (!FB.IsInitialized) {
				FB.Init(OnResume);
			} else {
				FB.ActivateApp();
			}
		}

		public static void OnResume() {
			if (FB.IsInitialized) {
				FB.ActivateApp();
			}
		}

		public static void GetAccessToken(Action<string> callback) {
			if (!FB.IsInitialized) {
				// If initialization still fails, the callback gets null instead of retrying again.
				FB.Init(() => {
					if (FB.IsInitialized) {
						GetAccessToken(callback);
					} else {
						callback(null);
					}
				});
			} else if (FB.IsLoggedIn && AccessToken.CurrentAccessToken != null) {
				callback(AccessToken.CurrentAccessToken.TokenString);
			} else {
				FB.LogInWithReadPermissions(PERMISSIONS, result => {
					bool ok = !result.Cancelled && string.IsNullOrEmpty(result.Error) && result.AccessToken != null;
					callback(ok ? result.AccessToken.TokenString : null);
				});
			}
		}
	}

}

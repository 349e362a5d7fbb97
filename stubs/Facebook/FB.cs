// Stands in for the Facebook SDK (Facebook.Unity): Init succeeds at once, a login hands back a generated
// token, an app request answers with a generated request id. Nothing is sent anywhere.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult {
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult {
		AccessToken AccessToken { get; }
	}

	public interface IAppRequestResult : IResult {
		string RequestID { get; }
	}

	public class AccessToken {
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; private set; }

		internal AccessToken(string tokenString) {
			TokenString = tokenString;
		}
	}

	sealed class Result : ILoginResult, IAppRequestResult {
		/// <summary>
		/// This never reports an error or cancellation, unlike the Facebook SDK, whose results
		/// report a failed or closed dialog.
		/// </summary>
		public string Error { get { return null; } }
		public bool Cancelled { get { return false; } }
		public AccessToken AccessToken { get; set; }
		public string RequestID { get; set; }
	}

	public static class FB {
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null) {
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp() {
			Debug.Log("FB.ActivateApp");
		}

		/// <summary>
		/// The permissions are ignored and no dialog opens. Each call gives a new random token.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			AccessToken.CurrentAccessToken = new AccessToken(Guid.NewGuid().ToString("N"));
			if (callback != null) callback(new Result { AccessToken = AccessToken.CurrentAccessToken });
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
				int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) {
			Debug.Log("FB.AppRequest " + title + ": " + message);
			if (callback != null) callback(new Result { RequestID = Guid.NewGuid().ToString("N") });
		}
	}
}

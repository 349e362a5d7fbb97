/*
 * Error handler that logs HTTP, JSON and server-reported failures to the Unity console. For server
 * errors it also shows a dialog once localization is loaded.
 */
using UnityEngine;
using BestHTTP;
using Newtonsoft.Json;
using mercApp.models;

namespace mercApp.core.actions {
	public sealed class LogErrorHandler<T> : AbstractErrorHandler<T> where T : Result {
		public override void OnHttpError(HTTPResponse response) {
			// A null response is reported as a timeout.
			Debug.LogError("http error - status = " + (response == null ? "timeout" : response.StatusCode.ToString()));
		}

		public override void OnJsonError(JsonReaderException jsonException) {
			Debug.LogError("json error - " + jsonException.Message);
			if (jsonException.InnerException != null) {
				Debug.LogError("json inner-error - " + jsonException.InnerException.Message);
			}
		}

		public override void OnError(Response<T> response) {
			Debug.LogError("error - " + response.result.msg);
			// Without loaded localization the error is only logged.
			if (Models.i18n == null) return;
			// Shows the server's message when there is one, otherwise the localized general error
			// text.
			if (!string.IsNullOrEmpty(response.result.msg)) {
				Dialog.Show(Models.i18n.Get("error"), response.result.msg);
			} else Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("errServerGeneral"));
		}
	}
}

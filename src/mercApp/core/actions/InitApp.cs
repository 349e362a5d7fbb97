/*
 * Sends the device identifier and platform code at startup. On success it starts the game from the
 * loading scene, applies App.Locale to the current thread and, if needed, queues a PIN prompt.
 */
using UnityEngine;
using scene;
using scene.ui;
using System.Threading;

namespace mercApp.core.actions {
	public sealed class InitApp : AbstractUpdate<InitApp.Result> {
		public InitApp()
			: base("initApp") {
			AddField("udid", SystemInfo.deviceUniqueIdentifier);
			// The platform is sent as the RuntimePlatform enum's numeric value.
			AddField("platform", (int)Application.platform);
		}

		protected override void OnSuccess(Result result) {
			if (Application.loadedLevelName == "LoadingScreen") {
				var loadingController = GameObject.FindGameObjectWithTag("loadingController");
				if (loadingController != null) {
					loadingController.GetComponent<LoadingScreenController>().StartGame();
				}
			}

			// Affects only the thread running this callback.
			Thread.CurrentThread.CurrentCulture = App.Locale;
			Thread.CurrentThread.CurrentUICulture = App.Locale;

			if (result.hasActivePin) {
				// Waits until the UI raises its initialized event and adds to that event's
				// handlers.
				UiController.InitializedEvent += delegate {
					UiController.overlay.ShowFullscreen("enterPin");
				};
			}
		}

		public sealed class Result : DefaultResult {
			public bool hasActivePin;
		}
	}
}

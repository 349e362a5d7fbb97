/*
 * Sends a logout request and quits the application once it succeeds.
 */
using UnityEngine;

namespace mercApp.core.actions {
	public class LogoutUser : AbstractUpdate<DefaultResult> {
		public LogoutUser()
			: base("logoutUser") {
		}

		protected override void OnSuccess(DefaultResult result) {
			Application.Quit();
		}
	}
}

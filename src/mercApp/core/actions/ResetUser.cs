/*
 * Sends a reset request and quits the app after success, once the base success handling has run.
 */
using UnityEngine;

namespace mercApp.core.actions {
	public class ResetUser : AbstractUpdate<DefaultResult> {
		public ResetUser() : base("resetUser") {
		}

		protected override void OnSuccess(DefaultResult result) {
			base.OnSuccess(result);
			Application.Quit();
		}
	}
}

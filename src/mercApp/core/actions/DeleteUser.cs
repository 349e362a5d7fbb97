/*
 * Sends deleteUser and quits the application once the server reports success.
 */
using UnityEngine;

namespace mercApp.core.actions {
	public class DeleteUser : AbstractUpdate<DefaultResult> {
		
		public DeleteUser() : base("deleteUser") {}

		protected override void OnSuccess(DefaultResult result) {
			base.OnSuccess(result);
			Application.Quit();
		}

	}

}

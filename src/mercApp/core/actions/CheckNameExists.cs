/*
 * Sends checkNameExists with the username as "name"; the result reports nameExists and
 * credentialsExist flags.
 */
namespace mercApp.core.actions {
	public class CheckNameExists : AbstractUpdate<CheckNameExists.CheckNameExistsResult> {

		public class CheckNameExistsResult : DefaultResult {
			public bool nameExists;
			public bool credentialsExist;
		}

		public CheckNameExists(string username) : base("checkNameExists") {
			AddField("name", username);
		}

	}

}

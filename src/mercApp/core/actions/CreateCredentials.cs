/*
 * Sends createCredentials with email and password as plain form fields.
 */
namespace mercApp.core.actions {
	public class CreateCredentials : AbstractUpdate<DefaultResult> {

		public CreateCredentials(string email, string password) : base("createCredentials") {
			AddField("email", email);
			AddField("password", password);
		}

	}
	
}

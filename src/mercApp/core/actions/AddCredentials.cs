/*
 * Sends addCredentials with an email field; the reply is a DefaultResult.
 */
namespace mercApp.core.actions {
	public class AddCredentials : AbstractUpdate<DefaultResult> {

		public AddCredentials(string email) : base("addCredentials") {
			AddField("email", email);
		}

	}

}

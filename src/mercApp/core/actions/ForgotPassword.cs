/*
 * Sends forgotPassword, with a username or email in the username field.
 */
namespace mercApp.core.actions {
	public class ForgotPassword : AbstractUpdate<DefaultResult> {

		public ForgotPassword(string usernameOrEmail) : base("forgotPassword") {
			AddField("username", usernameOrEmail);
		}
	}
}

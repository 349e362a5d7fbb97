/*
 * Sends addCredentialsFacebook with the given token in a facebookToken field.
 */
namespace mercApp.core.actions {
	public class AddCredentialsFacebook : AbstractUpdate<DefaultResult> {

		public AddCredentialsFacebook(string facebookToken) : base("addCredentialsFacebook") {
			AddField("facebookToken", facebookToken);
		}

	}

}

/*
 * Sends addDeviceWithFacebook, passing the token as the facebookToken field.
 */
namespace mercApp.core.actions {
	public class AddDeviceWithFacebook : AbstractUpdate<DefaultResult> {
		
		public AddDeviceWithFacebook(string facebookToken) : base("addDeviceWithFacebook") {
			AddField("facebookToken", facebookToken);
		}
		
	}
	
}

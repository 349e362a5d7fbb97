/*
 * Registers a push provider name and its registration ID with the server.
 */
namespace mercApp.core.actions {
	public class SetDevicePush : AbstractUpdate<DefaultResult> {
		public SetDevicePush(string providerName, string registrationId) : base("setDevicePush") {
			AddField("providerName", providerName);
			AddField("registrationId", registrationId);
		}
	}
}

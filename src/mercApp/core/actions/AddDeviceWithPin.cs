/*
 * Sends addDeviceWithPin with the given pin as its only extra field.
 */
namespace mercApp.core.actions {
	public class AddDeviceWithPin : AbstractUpdate<DefaultResult> {

		public AddDeviceWithPin(string pin) : base("addDeviceWithPin") {
			AddField("pin", pin);
		}

	}

}

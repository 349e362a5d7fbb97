/*
 * Sends this device's unique identifier together with an email address.
 */
using UnityEngine;

namespace mercApp.core.actions {
	public class SendDevicePin : AbstractUpdate<DefaultResult> {
		public SendDevicePin(string email) : base("sendDevicePin") {
			AddField("udid", SystemInfo.deviceUniqueIdentifier);
			AddField("email", email);
		}
	}
}

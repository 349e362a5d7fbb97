/*
 * Sends a message to one or more recipients, written as the given identity, with the recipients
 * serialized to a JSON array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using mercApp.models.messaging;

namespace mercApp.core.actions {
	public sealed class SendMessage : AbstractUpdate<DefaultResult> {
		public SendMessage(int recipient, string message, string writeAs)
			: this(UserIDToRecipientArray(recipient), message, writeAs) {}

		public SendMessage(IEnumerable<Recipient> recipients, string message, string writeAs)
			: base("sendMessage") {
			AddField("message", message);
			AddField("writeAs", writeAs);
			AddField("recipients", JsonConvert.SerializeObject(recipients));
		}

		/// <summary>
		/// Wraps a single user ID as a one-element array of type "user", so the int overload can
		/// reuse the main constructor.
		/// </summary>
		private static Recipient[] UserIDToRecipientArray(int userID) {
			return
				new Recipient[] {
					new Recipient(userID, "user")
				};
		}
	}
}

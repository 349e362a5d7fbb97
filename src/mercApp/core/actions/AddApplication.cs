/*
 * Sends addApplication with a group ID and a message; the ID travels as number text.
 */
using System;

namespace mercApp.core.actions {

	public sealed class AddApplication : AbstractUpdate<DefaultResult> {

		public AddApplication(int groupID, String message) : base("addApplication") {
			AddField("groupID", groupID);
			AddField("message", message);
		}

	}

}

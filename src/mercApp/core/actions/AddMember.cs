/*
 * Sends addMember with a user ID, sent as number text.
 */
namespace mercApp.core.actions {
	public sealed class AddMember : AbstractUpdate<DefaultResult> {

		public AddMember(int userID) : base("addMember") {
			AddField("userID", userID);
		}

	}

}

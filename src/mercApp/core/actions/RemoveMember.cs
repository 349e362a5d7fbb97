/*
 * Removes the given user ID from the group.
 */
namespace mercApp.core.actions {
	public sealed class RemoveMember : AbstractUpdate<DefaultResult> {
		public RemoveMember(int userID)
			: base("removeMember") {
			AddField("userID", userID);
		}
	}
}

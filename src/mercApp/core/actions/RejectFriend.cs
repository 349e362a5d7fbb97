/*
 * Rejects a friend request from the given user ID.
 */
namespace mercApp.core.actions {
	public sealed class RejectFriend : AbstractUpdate<DefaultResult> {
		public RejectFriend(int userID)
			: base("rejectFriend") {
			AddField("userID", userID);
		}
	}
}

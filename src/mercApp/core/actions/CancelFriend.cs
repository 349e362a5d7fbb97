/*
 * Sends cancelFriend with a user ID, converted to number text.
 */
namespace mercApp.core.actions {
	public sealed class CancelFriend : AbstractUpdate<DefaultResult> {
		
		public CancelFriend(int userID) : base("cancelFriend") {
			AddField("userID", userID);
		}
		
	}

}

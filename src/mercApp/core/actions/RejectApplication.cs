/*
 * Rejects the group application of the given user ID.
 */
namespace mercApp.core.actions {
	public sealed class RejectApplication : AbstractUpdate<DefaultResult> {
		public RejectApplication(int userID)
			: base("rejectApplication") {
			AddField("userID", userID);
		}
	}
}

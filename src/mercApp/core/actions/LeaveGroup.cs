/*
 * Sends a leaveGroup request with no fields.
 */
namespace mercApp.core.actions {
	public sealed class LeaveGroup : AbstractUpdate<DefaultResult> {
		public LeaveGroup()
			: base("leaveGroup") {
		}
	}
}

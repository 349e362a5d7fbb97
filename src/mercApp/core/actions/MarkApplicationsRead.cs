/*
 * Tells the server to mark group applications as read.
 */
namespace mercApp.core.actions {
	internal class MarkApplicationsRead : AbstractUpdate<DefaultResult> {
		public MarkApplicationsRead()
			: base("markApplicationsRead") {
		}
	}
}

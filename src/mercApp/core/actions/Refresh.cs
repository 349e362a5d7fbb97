/*
 * Sends a refresh request with no fields, answered with the default result.
 */
namespace mercApp.core.actions {
	public sealed class Refresh : AbstractUpdate<DefaultResult> {
		public Refresh() : base("refresh") {}
	}
}

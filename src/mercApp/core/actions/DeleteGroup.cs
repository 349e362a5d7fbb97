/*
 * Sends deleteGroup, which takes no fields beyond the common ones.
 */
namespace mercApp.core.actions {
	public sealed class DeleteGroup : AbstractUpdate<DefaultResult> {

		public DeleteGroup() : base("deleteGroup") {}

	}

}

/*
 * Marks one named tutorial step as read on the server.
 */
namespace mercApp.core.actions {
	public sealed class SetTutorialStepRead : AbstractUpdate<DefaultResult> {
		public SetTutorialStepRead(string name)
			: base("setTutorialStepRead") {
			AddField("name", name);
		}
	}
}

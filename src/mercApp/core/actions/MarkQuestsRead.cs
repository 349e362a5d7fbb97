/*
 * Tells the server to mark the user's quests as read.
 */
namespace mercApp.core.actions {
	internal class MarkQuestsRead : AbstractUpdate<DefaultResult> {
		public MarkQuestsRead()
			: base("markQuestsRead") {
		}
	}
}

/*
 * Tells the server to mark the user's achievements as read.
 */
namespace mercApp.core.actions {
	internal class MarkAchievementsRead : AbstractUpdate<DefaultResult> {
		public MarkAchievementsRead()
			: base("markAchievementsRead") {
		}
	}
}

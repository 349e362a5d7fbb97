/*
 * Server event that carries one achievement to its subscribers.
 */
using mercApp.models.types;

namespace mercApp.core.serverEvent {
	public class AchievementEvent : ServerEvent<AchievementEvent> {
		public Achievement achievement;
	}
}

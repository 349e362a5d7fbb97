/*
 * Server event that carries one user quest to its subscribers.
 */
using mercApp.models;

namespace mercApp.core.serverEvent {
	public class QuestEvent : ServerEvent<QuestEvent> {
		public User.UserQuest quest;
	}
}
